/*
 * Runs the stage-select screen. On Start it clones template stage icons into the current world's
 * grid, then centers the drag camera on the current stage, may play the unlock animation for a
 * just-cleared stage, and shows the login bonus; each frame it refreshes the life timer, shop
 * counts, diamond count and play-lock countdown. World, mode and stage state live in WorldManager
 * statics, and player counts live in SaveData.instance.data, which this class reads and changes
 * directly. iTween and Heart reach PlayStageParticle, SetNextStageReadyWindow, PlayStage and
 * PlayEvent by method name, so renaming those breaks the calls.
 */
using UnityEngine;
using System.Collections.Generic;
using ObveZa.MonoBehaviour.WWW.Json;

public class StageSelectManager : MonoBehaviour
{
    /// <summary>
    /// Used three ways: the difficult-world button unlocks once stageStars holds at least 49
    /// entries, stage 50 triggers the special-stage message in CheckUnlock, and it is the step
    /// added to playLockStage.
    /// </summary>
    public const int difficultUnlockStage = 50;
    public const int eventUnlockStage = 15;
    /// <summary>
    /// Item unlock stages. They are compared with stageStars.Count + 1 in checkItemLock and
    /// UseItem, and matched against the current stage number in CheckUnlock to grant one free item.
    /// For example, 19 entries give 19 + 1 &gt;= 20, so rainbow unlocks.
    /// </summary>
    const int UNLOCK_RAINBOW_BLOCK = 20;
    const int UNLOCK_SLOW_BLOCK = 25;
    const int UNLOCK_BOMB_BLOCK = 5;
    const int UNLOCK_CROSS_BLOCK = 10;

    /// <summary>
    /// Static, so it outlives this component. When true, StartDragCamera resets the stage number
    /// once; the world and mode setters set it back to true.
    /// </summary>
    public static bool firstFlag = true;

    /// <summary>
    /// Scratch vector shared by StartDragCamera and OpenReadyWindow, so its value never carries
    /// meaning between calls.
    /// </summary>
    Vector3 vecTemp;
    public UISprite background;
    public UISprite backButton;

    public LoginBonus loginBonusWindow;

    public UIDraggableCamera dragCamera;
    public UIDragCamera cameraDragCollider;

    private void Awake()
    {
    }

    // Use this for initialization
    void Start()
    {
        // InitStageIcon must run first: StartDragCamera sizes its collider from
        // stageIconsAll.Count and finds the stage icon by name, and InitNextStageMotion indexes
        // stageIconsAll.
        InitStageIcon();

        StartDragCamera();

        InitLife();

        InitNextStageMotion();

        InitDiamond();

        InitLoginBonus();
    }

    private void SetScoreSuccess(bool result)
    {
        Debug.Log("AAAAAAA5_" + result);
    }

    // Update is called once per frame
    void Update()
    {
        UpdateLife();
        UpdateShop();
        UpdateDiamond();
        UpdatePlayLock();
    }

    private void StartDragCamera()
    {
        if (firstFlag)
        {
            // On first entry it selects stage GetStageStarsCount() - 1 as the current stage.
            WorldManager.SetStageNumber(WorldManager.GetStageStarsCount() - 1);

            firstFlag = false;
        }

        vecTemp = cameraDragCollider.transform.localScale;
        // The drag collider is 1.5 screen widths wide and its height grows with the copies. For
        // example, 10 templates, 100 copies and copyOffsetY 200 add 200 * 10 * 1.0 = 2000.
        vecTemp.x = Screen.width * 1.5f;
        vecTemp.y += copyOffsetY * (stageIcons.Count * (stageIconsAll.Count / 100f));
        cameraDragCollider.transform.localScale = vecTemp;
        // Icon copies are named with three-digit stage numbers, so stage 7 looks for "007"; if no
        // object has that name, the camera is left where it is.
        GameObject currentStageObj = GameObject.Find(WorldManager.GetStageNumber().ToString("000"));
        if (currentStageObj == null)
        {
            return;
        }
        vecTemp = dragCamera.transform.localPosition;
        vecTemp.y = currentStageObj.transform.localPosition.y;
        dragCamera.transform.localPosition = vecTemp;
    }

    private void SetCameraTargetIcon(string index)
    {
        // int.Parse throws on text that is not a number, so index must be a plain stage number.
        WorldManager.SetStageNumber(int.Parse(index));
    }

    private void InitLife()
    {

    }

    public UILabel restLifeText;
    public UILabel timerLabel;
    public BuyDiamondButton lifePointBuyButton;

    private void UpdateLife()
    {
        // addChanceTimer holds seconds and is shown as mm:ss; for example, 125.7 becomes "02:05".
        string minString = string.Empty + ((int)SaveData.instance.data.addChanceTimer / 60).ToString("00");
        string secString = ":" + ((int)SaveData.instance.data.addChanceTimer % 60).ToString("00");
        string timeString = minString + secString;

        // Once chancePoint reaches the cap (chanceMax + addChance) the timer is blanked, and lives
        // above 5 show as a bonus, so 7 shows "+2".
        if (SaveData.instance.chanceMax + SaveData.instance.data.addChance <= SaveData.instance.data.chancePoint)
        {
            timerLabel.text = string.Empty;
            if (SaveData.instance.data.chancePoint > 5)
            {
                restLifeText.text = "+" + (SaveData.instance.data.chancePoint - 5);
            }
            else
            {
                restLifeText.text = string.Empty;
            }
        }
        else
        {
            restLifeText.text = string.Empty;
            timerLabel.text = timeString;
        }
    }

    public void OpenLifePointBuyWindow()
    {
        lifePointBuyButton.OpenBuyWindow();
    }

    public MessageWindow shopWindow;

    private void OpenShopWindow()
    {
        shopWindow.openFlag = true;
    }

    private void OpenDiamondShopWindow()
    {
        diamondShopWindow.openFlag = true;
    }

    public List<UILabel> shopLifeText;
    public List<UILabel> shopHammerText;
    public List<UILabel> shopContinueText;
    public List<UILabel> shopRainbowText;
    public List<UILabel> shopLifeLimitPlusText;
    public List<UILabel> shopSlowText;
    public List<UILabel> shopBombText;
    public List<UILabel> shopCrossText;

    /// <summary>
    /// Each frame it rewrites every label in each list from SaveData; empty lists are skipped. The
    /// life labels show "+n" above 5 lives, otherwise a single space.
    /// </summary>
    private void UpdateShop()
    {
        for (int i = 0; i < shopLifeText.Count; i++)
        {
            if (SaveData.instance.data.chancePoint > 5)
            {
                shopLifeText[i].text = "+" + (SaveData.instance.data.chancePoint - 5);
            }
            else
            {
                shopLifeText[i].text = " ";
            }
        }
        for (int i = 0; i < shopHammerText.Count; i++)
        {
            shopHammerText[i].text = "x" + SaveData.instance.data.hammerPoint;
        }
        for (int i = 0; i < shopContinueText.Count; i++)
        {
            shopContinueText[i].text = "x" + SaveData.instance.data.continuePoint;
        }
        for (int i = 0; i < shopRainbowText.Count; i++)
        {
            shopRainbowText[i].text = "x" + SaveData.instance.data.rainbowPoint;
        }
        for (int i = 0; i < shopLifeLimitPlusText.Count; i++)
        {
            shopLifeLimitPlusText[i].text = "x" + (SaveData.instance.chanceMax + SaveData.instance.data.addChance);
        }
        for (int i = 0; i < shopSlowText.Count; i++)
        {
            shopSlowText[i].text = "x" + SaveData.instance.data.slowPoint;
        }
        for (int i = 0; i < shopBombText.Count; i++)
        {
            shopBombText[i].text = "x" + SaveData.instance.data.bombPoint;
        }
        for (int i = 0; i < shopCrossText.Count; i++)
        {
            shopCrossText[i].text = "x" + SaveData.instance.data.crossPoint;
        }
    }

    public MessageWindow diamondShopWindow;
    public List<StageIcon> stageIcons;
    public List<StageIcon> stageIconsAll;
    public float copyOffsetY;

    public GameObject nextWorldButton;
    public GameObject prevWorldButton;
    public GameObject difficultWorldButton;

    private void InitStageIcon()
    {
        // A negative world number means none is chosen yet, so it is derived as
        // GetStageStarsCount() / 100; 250 gives world 2. When the count has reached the total on
        // an exact hundred (200 of 200), it steps back one world, since world 2 would start past
        // the last stage.
        if (WorldManager.GetWorldNumber() < 0)
        {
            WorldManager.SetWorldNumber(WorldManager.GetStageStarsCount() / 100);
            if (WorldManager.GetStageStarsCount() >= WorldManager.GetStageTotal() && WorldManager.GetStageStarsCount() % 100 == 0)
            {
                WorldManager.SetWorldNumber(WorldManager.GetWorldNumber() - 1);
            }
        }

        // Clamps to world 0, where there is nothing before it, so the previous button is hidden.
        if (WorldManager.GetWorldNumber() <= 0)
        {
            WorldManager.SetWorldNumber(0);
            if (prevWorldButton.activeSelf)
            {
                prevWorldButton.SetActive(false);
            }
        }

        // Next is hidden if the count hasn't reached the next world's first hundred, or if the
        // next index passes the last world. With total 250, (250 - 1) / 100 = 2, so world 2 is the
        // last.
        if (WorldManager.GetStageStarsCount() < (WorldManager.GetWorldNumber() + 1) * 100
            || WorldManager.GetWorldNumber() + 1 > (WorldManager.GetStageTotal() - 1) / 100)
        {
            if (nextWorldButton.activeSelf)
            {
                nextWorldButton.SetActive(false);
            }
        }

        // A full world holds 100 stages; only the last, partial world uses the remainder, so total
        // 250 in world 2 gives 50.
        int stageNum = 100;
        if (WorldManager.GetStageTotal() < 100 * (WorldManager.GetWorldNumber() + 1))
        {
            stageNum = WorldManager.GetStageTotal() % 100;
        }

        Debug.Log("ステージトータル" + WorldManager.GetStageTotal());
        Debug.Log("ワールドトータル" + WorldManager.GetStageTotal() / 100);
        Debug.Log("ワールドナンバー" + WorldManager.GetWorldNumber());
        Debug.Log("スタートータル" + WorldManager.GetStageStarsCount());
        Debug.Log("ワールドステージトータル" + stageNum);
        if (WorldManager.worldMode == WorldManager.Mode.Normal)
        {
            Debug.Log("通常ステージ");
        }
        else if (WorldManager.worldMode == WorldManager.Mode.Difficult)
        {
            Debug.Log("極みステージ");
        }

        // Rows are rounded up, (stageNum - 1) / templates + 1; with 10 templates, 50 stages make 5
        // rows and 55 make 6. Each row copies every template, so the last row may hold more icons
        // than stages remain.
        for (int i = 0; i < (stageNum - 1) / (stageIcons.Count) + 1; i++)
        {
            for (int j = 0; j < stageIcons.Count; j++)
            {
                StageIcon copyObj = (GameObject.Instantiate(stageIcons[j].gameObject) as GameObject).GetComponent<StageIcon>();
                copyObj.transform.parent = stageIcons[j].transform.parent;
                copyObj.transform.localScale = stageIcons[j].transform.localScale;
                copyObj.transform.localPosition = stageIcons[j].transform.localPosition + Vector3.up * i * copyOffsetY;
                // The name is the global stage number; world 2, row 0, template 4 gives 200 + 5 =
                // "205". StartDragCamera relies on this format to find the icon.
                copyObj.name = ((i * stageIcons.Count + j + 1) + (100 * WorldManager.GetWorldNumber())).ToString("000");
                copyObj.Init();
                stageIconsAll.Add(copyObj);
            }
        }
        // The templates are hidden after cloning, so only the copies show and take taps.
        for (int i = 0; i < stageIcons.Count; i++)
        {
            stageIcons[i].gameObject.SetActive(false);
        }

        //ワールド切り替えボタンの見た目設定
        if (WorldManager.worldMode == WorldManager.Mode.Normal)
        {
            // Once unlocked, the button gets the "stage_icon_2" sprite and a live collider;
            // otherwise it is blacked out, its collider and the parent's BreathMove are off, and
            // the parent's "Unlock" child is shown.
            if (SaveData.instance.data.stageStars.Count >= difficultUnlockStage - 1)
            {
                difficultWorldButton.GetComponent<UISprite>().spriteName = "stage_icon_2";
                difficultWorldButton.GetComponent<BoxCollider>().enabled = true;
            }
            else
            {
                difficultWorldButton.GetComponent<UISprite>().color = Color.black;
                difficultWorldButton.GetComponent<BoxCollider>().enabled = false;
                difficultWorldButton.transform.parent.GetComponent<BreathMove>().enabled = false;
                difficultWorldButton.transform.parent.FindChild("Unlock").gameObject.SetActive(true);
            }
        }
        else
        {
            // In the difficult world the same button gets "stage_icon_1" and stays tappable, so it
            // switches back to normal.
            difficultWorldButton.GetComponent<UISprite>().spriteName = "stage_icon_1";
            difficultWorldButton.GetComponent<BoxCollider>().enabled = true;
        }

        background.spriteName = WorldManager.GetBackgroundSpriteName();
    }

    /// <summary>
    /// Destroys the colliders of all three world buttons so they take no further taps on this
    /// screen, then only moves the world number.
    /// </summary>
    private void SetNextWorld()
    {
        Destroy(nextWorldButton.GetComponent<BoxCollider>());
        Destroy(prevWorldButton.GetComponent<BoxCollider>());
        Destroy(difficultWorldButton.GetComponent<BoxCollider>());
        WorldManager.SetWorldNumber(WorldManager.GetWorldNumber() + 1);
    }

    /// <summary>
    /// Same as SetNextWorld, but it also shows animeFilter before stepping back one world.
    /// </summary>
    private void SetPrevWorld()
    {
        if (!animeFilter.activeSelf)
        {
            animeFilter.SetActive(true);
        }
        Destroy(nextWorldButton.GetComponent<BoxCollider>());
        Destroy(prevWorldButton.GetComponent<BoxCollider>());
        Destroy(difficultWorldButton.GetComponent<BoxCollider>());
        WorldManager.SetWorldNumber(WorldManager.GetWorldNumber() - 1);
    }

    private void SetDifficultWorld()
    {
        if (!animeFilter.activeSelf)
        {
            animeFilter.SetActive(true);
        }
        Destroy(nextWorldButton.GetComponent<BoxCollider>());
        Destroy(prevWorldButton.GetComponent<BoxCollider>());
        Destroy(difficultWorldButton.GetComponent<BoxCollider>());
        // Toggles between Normal and Difficult and sets firstFlag, so StartDragCamera re-selects
        // the stage the next time it runs.
        if (WorldManager.worldMode == WorldManager.Mode.Normal)
        {
            WorldManager.worldMode = WorldManager.Mode.Difficult;
        }
        else
        {
            WorldManager.worldMode = WorldManager.Mode.Normal;
        }

        firstFlag = true;
    }

    /// <summary>
    /// This and the weekday and event setters below share one pattern: show animeFilter, set the
    /// mode and set firstFlag. Unlike the world switches, they leave the button colliders in place.
    /// </summary>
    private void SetSundayWorld()
    {
        if (!animeFilter.activeSelf)
        {
            animeFilter.SetActive(true);
        }

        WorldManager.worldMode = WorldManager.Mode.Saturday_Sunday;
        firstFlag = true;
    }

    private void SetMondayWorld()
    {
        if (!animeFilter.activeSelf)
        {
            animeFilter.SetActive(true);
        }

        WorldManager.worldMode = WorldManager.Mode.Monday;
        firstFlag = true;
    }

    private void SetTuesdayWorld()
    {
        if (!animeFilter.activeSelf)
        {
            animeFilter.SetActive(true);
        }

        WorldManager.worldMode = WorldManager.Mode.Tuesday;
        firstFlag = true;
    }

    private void SetWednesdayWorld()
    {
        if (!animeFilter.activeSelf)
        {
            animeFilter.SetActive(true);
        }

        WorldManager.worldMode = WorldManager.Mode.Wednesday;
        firstFlag = true;
    }

    private void SetThursdayWorld()
    {
        if (!animeFilter.activeSelf)
        {
            animeFilter.SetActive(true);
        }

        WorldManager.worldMode = WorldManager.Mode.Thursday;
        firstFlag = true;
    }

    private void SetFridayWorld()
    {
        if (!animeFilter.activeSelf)
        {
            animeFilter.SetActive(true);
        }

        WorldManager.worldMode = WorldManager.Mode.Friday;
        firstFlag = true;
    }

    private void SetEvent1World()
    {
        if (!animeFilter.activeSelf)
        {
            animeFilter.SetActive(true);
        }

        WorldManager.worldMode = WorldManager.Mode.Event1;
        firstFlag = true;
    }

    public MessageWindow readyWindow;
    public Heart heart;
    public GameObject treasureWindow;
    public UISprite treasureSprite;
    public UISprite treasureItem;
    public UILabel treasureNum;

    /// <summary>
    /// Refreshes the four item slots, decides the play lock for the selected stage, then shows or
    /// hides the treasure panel; clearFlag picks which treasure look to show.
    /// </summary>
    public void OpenReadyWindow(bool clearFlag)
    {
        readyWindow.openFlag = true;

        checkItemLock(readyWindow.transform.FindChild("Panel/DraggablePanel/RainbowBlock").gameObject, UNLOCK_RAINBOW_BLOCK, SaveData.instance.data.rainbowPoint,BlockManager.Type.SameColorRelease);
        checkItemLock(readyWindow.transform.FindChild("Panel/DraggablePanel/SlowBlock").gameObject, UNLOCK_SLOW_BLOCK, SaveData.instance.data.slowPoint,BlockManager.Type.Slow);
        checkItemLock(readyWindow.transform.FindChild("Panel/DraggablePanel/BombBlock").gameObject, UNLOCK_BOMB_BLOCK, SaveData.instance.data.bombPoint, BlockManager.Type.Bomb);
        checkItemLock(readyWindow.transform.FindChild("Panel/DraggablePanel/CrossBlock").gameObject, UNLOCK_CROSS_BLOCK, SaveData.instance.data.crossPoint, BlockManager.Type.CrossRelease);

        int stageNum = WorldManager.GetStageNumber();
        // The play lock applies only in Normal mode and only to stages past playLockStage.
        bool playLockFlag = stageNum > SaveData.instance.data.playLockStage && WorldManager.worldMode == WorldManager.Mode.Normal;

        if (playLockFlag)
        {
            int totalStar = 0;
            for (int i = 0; i < SaveData.instance.data.stageStars.Count; i++)
            {
                totalStar += SaveData.instance.data.stageStars[i];
            }

            // The star threshold is playLockStage * 2.4, truncated; 35 needs 84 stars. Meeting it
            // lifts the lock and raises the stage: 35 jumps to 60, any other value rises by 50.
            if (totalStar >= (int)(SaveData.instance.data.playLockStage * 2.4f))
            {
                playLockFlag = false;

                if (SaveData.instance.data.playLockStage == 35)
                {
                    SaveData.instance.data.playLockStage = 60;
                }
                else
                {
                    SaveData.instance.data.playLockStage += difficultUnlockStage;
                }

                // A negative timer lets UpdatePlayLock start a fresh 24-hour countdown the next
                // time the lock window opens.
                SaveData.instance.data.playLockTimer = -1f;

                // Posts an action record with the device id and stageStars.Count; the request is
                // only started here, and its result is not read.
                JsonOperation json = JsonManager.Create("https://service.example/web/rest/history/insertUserAction",
                    new string[] { "device_id", Global.deviceId, "action_state01", "" + SaveData.instance.data.stageStars.Count, "action_category", "8", "app_ver", "2"});
                json.Start();
            }
        }

        // The lock overlay stays visible only while the stage is still locked.
        playLock.gameObject.SetActive(playLockFlag);

        // The treasure panel appears only in Difficult mode. A cleared stage shows "frame_6_6"
        // centered with the item and count hidden; otherwise "frame_6_5" sits at x -64 beside the
        // item and count.
        if (WorldManager.worldMode == WorldManager.Mode.Difficult)
        {
            if (!treasureWindow.activeSelf)
            {
                treasureWindow.SetActive(true);
            }

            if (clearFlag)
            {
                treasureSprite.spriteName = "frame_6_6";
                vecTemp = Vector3.zero;
                treasureSprite.transform.localPosition = vecTemp;
                if (treasureItem.gameObject.activeSelf)
                {
                    treasureItem.gameObject.SetActive(false);
                }
                if (treasureNum.gameObject.activeSelf)
                {
                    treasureNum.gameObject.SetActive(false);
                }
            }
            else
            {
                treasureSprite.spriteName = "frame_6_5";
                vecTemp = Vector3.zero;
                vecTemp.x = -64;
                treasureSprite.transform.localPosition = vecTemp;
                if (!treasureItem.gameObject.activeSelf)
                {
                    treasureItem.gameObject.SetActive(true);
                }
                if (!treasureNum.gameObject.activeSelf)
                {
                    treasureNum.gameObject.SetActive(true);
                }
            }
        }
        else
        {
            if (treasureWindow.activeSelf)
            {
                treasureWindow.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Scratch references overwritten on each checkItemLock call; UseItem also assigns checkSprite,
    /// so no value survives between calls.
    /// </summary>
    GameObject checkSprite;
    UILabel titleLabel;
    UISprite itemSprite;
    UISprite lockSprite;
    /// <summary>
    /// Shows one item slot as usable or locked and keeps BlockManager.startCreateBlocks in step
    /// with it, so a locked or empty item is never carried into the stage.
    /// </summary>
    private void checkItemLock(GameObject itemObject, int unlockStageNum, int itemNum,BlockManager.Type itemNo)
    {
        titleLabel = itemObject.transform.FindChild("Title").transform.GetComponent<UILabel>();
        itemSprite = itemObject.transform.FindChild("Sprite").GetComponent<UISprite>();
        lockSprite = itemObject.transform.FindChild("Lock").GetComponent<UISprite>();
        checkSprite = itemObject.transform.FindChild("Check").gameObject;
        if (SaveData.instance.data.stageStars.Count + 1 >= unlockStageNum || WorldManager.worldMode != WorldManager.Mode.Normal)
        {//＋1なしターゲットが1ステージ目
            titleLabel.text = "x" + itemNum;
            itemSprite.alpha = 256;
            if (lockSprite.gameObject.activeSelf)
            {
                lockSprite.gameObject.SetActive(false);
            }

            // An unlocked item with a count of zero is deselected: it is removed from the start
            // list and its check is hidden.
            if (itemNum <= 0)
            {
                //使用個数0の時
                BlockManager.startCreateBlocks.Remove(itemNo);
                if (checkSprite.activeSelf)
                {
                    checkSprite.SetActive(false);
                }
            }
        }
        else
        {
            // Locked slots blank the count, dim the icon to 0.3, show the lock and deselect the
            // item.
            titleLabel.text = " ";
            itemSprite.alpha = 0.3f;
            if (!lockSprite.gameObject.activeSelf)
            {
                lockSprite.gameObject.SetActive(true);
            }
            BlockManager.startCreateBlocks.Remove(itemNo);
            if (checkSprite.activeSelf)
            {
                checkSprite.SetActive(false);
            }
        }
    }


    /// <summary>
    /// A life is not spent here: the Heart animation is given the name "PlayStage", and that method
    /// takes the life and loads the scene. With no lives, the buy window opens only if its button
    /// is active in the hierarchy.
    /// </summary>
    private void Play()
    {
        if (SaveData.instance.data.chancePoint > 0)
        {
            heart.PlayAnimation(gameObject, "PlayStage");
        }
        else
        {
            if (lifePointBuyButton.gameObject.activeInHierarchy)
            {
                lifePointBuyButton.OpenBuyWindow();
            }
        }
    }
    /// <summary>
    /// Same as Play, but it routes to PlayEvent and the event scene.
    /// </summary>
    private void Play2()
    {
        if (SaveData.instance.data.chancePoint > 0)
        {
            heart.PlayAnimation(gameObject, "PlayEvent");
        }
        else
        {
            if (lifePointBuyButton.gameObject.activeInHierarchy)
            {
                lifePointBuyButton.OpenBuyWindow();
            }
        }
    }

    private void PlayStage()
    {
        // The life is taken just before the scene load, so it is spent only once the animation has
        // finished.
        SaveData.instance.data.chancePoint--;
        SceneManager2.instance.Load("Stage");
    }
    private void PlayEvent()
    {
        SaveData.instance.data.chancePoint--;
        SceneManager2.instance.Load("EventGame");
    }

    /// <summary>
    /// Toggles a pre-stage item by its BlockManager.Type name, or opens its buy window when none
    /// are owned.
    /// </summary>
    private void UseItem(string itemName)
    {
        int itemTypeNum = 0;
        int itemNum = 0;
        BuyDiamondButton buyButton = null;
        checkSprite = null;

        // Matches the name against the text of Type values 0 to 35; if nothing matches,
        // itemTypeNum stays 0.
        for (int i = 0; i < 36; i++)
        {
            if (((BlockManager.Type)i).ToString() == itemName)
            {
                itemTypeNum = i;
            }
        }

        switch ((BlockManager.Type)itemTypeNum)
        {
            case BlockManager.Type.SameColorRelease:
                // Locked items in Normal mode return without any change, using the same unlock
                // rule as checkItemLock.
                if ((SaveData.instance.data.stageStars.Count + 1 < UNLOCK_RAINBOW_BLOCK) && WorldManager.worldMode == WorldManager.Mode.Normal)
                    return;
                itemNum = SaveData.instance.data.rainbowPoint;
                buyButton = readyWindow.transform.FindChild("Panel/DraggablePanel/RainbowBlock").transform.GetComponent<BuyDiamondButton>();
                break;
            case BlockManager.Type.Slow:
                if ((SaveData.instance.data.stageStars.Count + 1 < UNLOCK_SLOW_BLOCK) && WorldManager.worldMode == WorldManager.Mode.Normal)
                    return;
                itemNum = SaveData.instance.data.slowPoint;
                buyButton = readyWindow.transform.FindChild("Panel/DraggablePanel/SlowBlock").transform.GetComponent<BuyDiamondButton>();
                break;
            case BlockManager.Type.Bomb:
                if ((SaveData.instance.data.stageStars.Count + 1 < UNLOCK_BOMB_BLOCK) && WorldManager.worldMode == WorldManager.Mode.Normal)
                    return;
                itemNum = SaveData.instance.data.bombPoint;
                buyButton = readyWindow.transform.FindChild("Panel/DraggablePanel/BombBlock").transform.GetComponent<BuyDiamondButton>();
                break;
            case BlockManager.Type.CrossRelease:
                if ((SaveData.instance.data.stageStars.Count + 1 < UNLOCK_CROSS_BLOCK) && WorldManager.worldMode == WorldManager.Mode.Normal)
                    return;
                itemNum = SaveData.instance.data.crossPoint;
                buyButton = readyWindow.transform.FindChild("Panel/DraggablePanel/CrossBlock").transform.GetComponent<BuyDiamondButton>();
                break;
        }

        checkSprite = buyButton.transform.FindChild("Check").gameObject;

        if (itemNum > 0)
        {
            if (!checkSprite.activeSelf)
            {
                if (!checkSprite.gameObject.activeSelf)
                {
                    checkSprite.gameObject.SetActive(true);
                }
                // Removing before adding keeps repeated taps from listing the same type twice.
                BlockManager.startCreateBlocks.Remove((BlockManager.Type)itemTypeNum);
                BlockManager.startCreateBlocks.Add((BlockManager.Type)itemTypeNum);
            }
            else
            {
                if (checkSprite.gameObject.activeSelf)
                {
                    checkSprite.gameObject.SetActive(false);
                }
                BlockManager.startCreateBlocks.Remove((BlockManager.Type)itemTypeNum);
            }
        }
        else
        {
            buyButton.OpenBuyWindow();
        }
    }

    /// <summary>
    /// Static so that SetNextStageMotion can arm it before this screen starts; it is cleared once
    /// used, so the animation plays once.
    /// </summary>
    private static bool autoNextStageOpen = false;
    private void InitNextStageMotion()
    {
        if (!autoNextStageOpen)
        {
            return;
        }
        autoNextStageOpen = false;

        int stageNum = WorldManager.GetStageNumber();
        // Stage numbers map to this world's icon list by (stage - 1) % 100, so stage 123 uses
        // index 22, which holds icon "123" in world 1.
        StageIcon clearStageIcon = stageIconsAll[(stageNum - 1) % 100];
        if (!clearStageIcon.lockIcon.gameObject.activeSelf)
        {
            clearStageIcon.lockIcon.gameObject.SetActive(true);
        }
        if (clearStageIcon.sprite.gameObject.activeSelf)
        {
            clearStageIcon.sprite.gameObject.SetActive(false);
        }
        if (!animeFilter.activeSelf)
        {
            animeFilter.SetActive(true);
        }

        // The lock spins twice over 1 s and shrinks to zero over 1.5 s, both after 0.5 s; when the
        // spin ends, iTween calls PlayStageParticle on this object.
        iTween.RotateTo(clearStageIcon.lockIcon.gameObject, iTween.Hash("z", 720, "time", 1f, "delay", 0.5f, "oncomplete", "PlayStageParticle","oncompletetarget",gameObject));
        iTween.ScaleTo(clearStageIcon.lockIcon.gameObject, iTween.Hash("x", 0, "y", 0, "z", 0, "time", 1.5f, "delay", 0.5f));
    }

    public GameObject animeFilter;
    public ParticleSystem stageParticle;

    /// <summary>
    /// Plays the particles at the cleared icon, then grows its sprite from zero back to its saved
    /// scale with a bounce; when that ends, SetNextStageReadyWindow runs.
    /// </summary>
    private void PlayStageParticle()
    {
        int stageNum = WorldManager.GetStageNumber();
        StageIcon clearStageIcon = stageIconsAll[(stageNum - 1) % 100];
        stageParticle.transform.localPosition = clearStageIcon.transform.localPosition;
        stageParticle.Play();
        if (!clearStageIcon.sprite.gameObject.activeSelf)
        {
            clearStageIcon.sprite.gameObject.SetActive(true);
        }
        // This local copy hides the vecTemp field; it keeps the original scale before the scale is
        // zeroed.
        Vector3 vecTemp = clearStageIcon.sprite.transform.localScale;
        clearStageIcon.sprite.transform.localScale = Vector3.zero;

        iTween.ScaleTo(clearStageIcon.sprite.gameObject, iTween.Hash("x", vecTemp.x, "y", vecTemp.y, "z", vecTemp.z, "time", 1.5f, "oncomplete", "SetNextStageReadyWindow", "oncompletetarget", gameObject,"easetype",iTween.EaseType.easeOutBounce));
    }

    /// <summary>
    /// CheckUnlock runs before OpenReadyWindow so that a freshly granted item is already counted
    /// when the slots are refreshed; a new unlock then shows x1.
    /// </summary>
    private void SetNextStageReadyWindow()
    {
        if (animeFilter.activeSelf)
        {
            animeFilter.SetActive(false);
        }
        CheckUnlock();
        OpenReadyWindow(false);
    }

    public static void SetNextStageMotion()
    {
        autoNextStageOpen = true;
    }

    public MessageWindow unlockWindow;
    /// <summary>
    /// Fills the window's three named children with the sprite, name and text, then opens it.
    /// </summary>
    public void OpenUnlockWindow(string unlockItemSpriteName, string unlockItemItemName, string unlockPowerText)
    {
        unlockWindow.transform.FindChild("UnlockItemSprite").GetComponent<UISprite>().spriteName = unlockItemSpriteName;
        unlockWindow.transform.FindChild("UnlockItemName").GetComponent<UILabel>().text = unlockItemItemName;
        unlockWindow.transform.FindChild("UnlockPowerText").GetComponent<UILabel>().text = unlockPowerText;
        unlockWindow.Open();
    }
    /// <summary>
    /// Normal mode only. When the current stage equals an unlock constant, it grants one of that
    /// item (stage 50 grants nothing, it only shows the message) and shows the unlock window, with
    /// Japanese text when Global.country is "JP".
    /// </summary>
    public void CheckUnlock()
    {
        //イベント
        if (WorldManager.worldMode != WorldManager.Mode.Normal)
        {
            return;
        }

        int stageNum = WorldManager.GetStageNumber();

        string messageText = string.Empty;

        string itemName = string.Empty;
        switch (stageNum)
        {
            case UNLOCK_RAINBOW_BLOCK:
                if (Global.country == "JP")
                {
                    itemName = "レインボーブロック";
                    messageText = "一種類のブロックを全て消します";
                }
                else
                {
                    itemName = "RainbowBlock";
                    messageText = "I turn off all the blocks of one type";
                }

                SaveData.instance.data.rainbowPoint++;

                OpenUnlockWindow("block_19_1", itemName, messageText);
                break;
            case UNLOCK_SLOW_BLOCK:
                if (Global.country == "JP")
                {
                    itemName = "スローブロック";
                    messageText = "スローになりMovesが減らなくなります";
                }
                else
                {
                    itemName = "SlowBlock";
                    messageText = "Moves will not reduce it becomes slow";
                }

                SaveData.instance.data.slowPoint++;

                OpenUnlockWindow("block_21_1", itemName, messageText);
                break;
            case UNLOCK_BOMB_BLOCK:
                if (Global.country == "JP")
                {
                    itemName = "爆弾ブロック";
                    messageText = "消えると周りのブロックを巻き込みます";
                }
                else
                {
                    itemName = "BombBlock";
                    messageText = "The inclusion of the block around it disappears";
                }

                SaveData.instance.data.bombPoint++;

                OpenUnlockWindow("block_16_1", itemName, messageText);
                break;
            case UNLOCK_CROSS_BLOCK:
                if (Global.country == "JP")
                {
                    itemName = "クロスブロック";
                    messageText = "十字にブロックを破壊します";
                }
                else
                {
                    itemName = "CrossBlock";
                    messageText = "I will destroy the block to cross";
                }

                SaveData.instance.data.crossPoint++;

                OpenUnlockWindow("block_14_1", itemName, messageText);
                break;
            case difficultUnlockStage:
                if (Global.country == "JP")
                {
                    itemName = "スペシャルステージ開放！";
                    messageText = "クリア報酬のある\nスペシャルステージが開放されました！";
                }
                else
                {
                    itemName = "Special Stage open!";
                    messageText = "Special stage with a \n clear reward has been unlocked!";
                }

                OpenUnlockWindow("stage_icon_2", itemName, messageText);
                break;
        }

        // The "Refresh" broadcast goes out after the switch whether or not a stage matched.
        NGUITools.Broadcast("Refresh");
    }

    public UILabel diamondNum;
    public UILabel stageStarNum;
    private void InitDiamond()
    {
        // The star total is set once at start; the diamond count below is refreshed every frame.
        stageStarNum.text = WorldManager.getStageStarsNum().ToString();
    }

    private void UpdateDiamond()
    {
        diamondNum.text = SaveData.instance.data.diamondPoint.ToString();
    }

    private void SetRankingToStage()
    {
        // Sets RankingManager's static flag; this method does nothing else.
        RankingManager.stageSelectToRankingFlag = true;
    }

    private void InitLoginBonus()
    {
        if (!loginBonusWindow.gameObject.activeSelf)
        {
            loginBonusWindow.gameObject.SetActive(true);
        }
    }

    public GameObject playLock;
    public MessageWindow playLockWindow;
    public bool playLockTimerflg;
    /// <summary>
    /// Runs only while the lock window is open. The first open with a negative timer arms 86400
    /// seconds (24 hours), and playLockTimerflg stops it being armed again.
    /// </summary>
    private void UpdatePlayLock()
    {
        if (playLockWindow.openFlag)
        {
            if (SaveData.instance.data.playLockTimer < 0 && !playLockTimerflg)
            {
                SaveData.instance.data.playLockTimer = 86400;
                playLockTimerflg = true;
            }
            // Seconds split into hh:mm:ss; for example, 3725 shows "01:02:05".
            string hourText = ((int)(SaveData.instance.data.playLockTimer / 60 / 60) % 60).ToString("00");
            string minText = ":" + ((int)(SaveData.instance.data.playLockTimer / 60) % 60).ToString("00");
            string secText = ":" + ((int)SaveData.instance.data.playLockTimer % 60).ToString("00");
            string timeText = hourText + minText + secText;
            if (Global.country == "JP")
            {
                playLockWindow.text = "[FF0000]ステージをアンロック！[FFFFFF]\n\n"
                    + "[FFFF00]時間でアンロック[FFFFFF]\n" + timeText
                    + "\n\n[FFFF00]スターでアンロック[FFFFFF]\n" + WorldManager.getStageStarsNum() + "/" + (int)(SaveData.instance.data.playLockStage * 2.4f)
                    + "\n\n[FFFF00]ドロップでアンロック[FFFFFF]";
            }
            else
            {
                playLockWindow.text = "[FF0000]Stage unlock！[FFFFFF]\n\n"
                    + "[FFFF00]Unlock time[FFFFFF]\n" + timeText
                    + "\n\n[FFFF00]Unlock stars[FFFFFF]\n"
                    + WorldManager.getStageStarsNum() + "/" + (int)(SaveData.instance.data.playLockStage * 2.4f)
                    + "\n\n[FFFF00]UnlockDrop[FFFFFF]";
            }

            // When the countdown reaches zero, the flag is cleared, the lock overlay is hidden and
            // the window is closed.
            if (SaveData.instance.data.playLockTimer <= 0)
            {
                playLockTimerflg = false;
                if (playLock.gameObject.activeSelf)
                {
                    playLock.gameObject.SetActive(false);
                }
                if (playLockWindow.openFlag)
                {
                    playLockWindow.openFlag = false;
                }
            }
        }
    }
}
