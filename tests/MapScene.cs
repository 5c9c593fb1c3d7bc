// Test support: builds the objects that the stage-select scene holds, as the engine would load
// them (fields set, then the objects activated).
using System.Collections.Generic;
using UnityEngine;
using static BootScene;

public static class MapScene
{
    /// <summary>
    /// Names of the ready window's item entries. Tests pair other lists with this order.
    /// </summary>
    public static readonly string[] Items = { "RainbowBlock", "SlowBlock", "BombBlock", "CrossBlock" };

    /// <summary>
    /// templates is the number of icon templates laid out in a row. The root is built inactive and
    /// switched on at the end, so the manager starts with every reference in place.
    /// </summary>
    public static StageSelectManager Build(int templates = 5)
    {
        var root = new GameObject("StageSelect");
        // Unity does not wake components on an inactive object until it is activated.
        root.SetActive(false);
        var map = root.AddComponent<StageSelectManager>();
        var t = root.transform;

        map.background = Child(t, "Background").AddComponent<UISprite>();
        map.backButton = Child(t, "BackButton").AddComponent<UISprite>();
        map.loginBonusWindow = Child(t, "LoginBonus").AddComponent<LoginBonus>();
        map.loginBonusWindow.gameObject.SetActive(false);
        map.dragCamera = Child(t, "Camera").AddComponent<UIDraggableCamera>();
        map.cameraDragCollider = Child(t, "DragCollider").AddComponent<UIDragCamera>();
        map.restLifeText = Label(t, "RestLife");
        map.timerLabel = Label(t, "Timer");
        map.lifePointBuyButton = BuyButton(t, "LifePointBuyButton");
        map.shopWindow = Window(t, "ShopWindow");
        map.diamondShopWindow = Window(t, "DiamondShopWindow");
        map.shopLifeText = new List<UILabel> { Label(t, "ShopLife") };
        map.shopHammerText = new List<UILabel> { Label(t, "ShopHammer") };
        map.shopContinueText = new List<UILabel> { Label(t, "ShopContinue") };
        map.shopRainbowText = new List<UILabel> { Label(t, "ShopRainbow") };
        map.shopLifeLimitPlusText = new List<UILabel> { Label(t, "ShopLifeLimitPlus") };
        map.shopSlowText = new List<UILabel> { Label(t, "ShopSlow") };
        map.shopBombText = new List<UILabel> { Label(t, "ShopBomb") };
        map.shopCrossText = new List<UILabel> { Label(t, "ShopCross") };

        var icons = Child(t, "Icons").transform;
        map.stageIcons = new List<StageIcon>();
        map.stageIconsAll = new List<StageIcon>();
        // Rows of copies are 200 apart. With five templates the tests find icon 6 at (100, 200),
        // which is template 1 on row 1.
        map.copyOffsetY = 200f;
        for (int i = 0; i < templates; i++)
        {
            var icon = Child(icons, "Template" + i).AddComponent<StageIcon>();
            // Templates are 100 apart along x.
            icon.transform.localPosition = new Vector3(i * 100, 0, 0);
            icon.lockIcon = Child(icon.transform, "Lock").AddComponent<UISprite>();
            icon.sprite = Child(icon.transform, "Sprite").AddComponent<UISprite>();
            map.stageIcons.Add(icon);
        }

        map.nextWorldButton = WorldButton(t, "NextWorld");
        map.prevWorldButton = WorldButton(t, "PrevWorld");
        map.difficultWorldButton = WorldButton(t, "DifficultWorld");
        // The frame's BreathMove and hidden Unlock child are the parts MapTests checks for the
        // difficult button's lock state.
        map.difficultWorldButton.transform.parent.gameObject.AddComponent<BreathMove>();
        Child(map.difficultWorldButton.transform.parent, "Unlock").SetActive(false);

        map.animeFilter = Child(t, "AnimeFilter");
        map.animeFilter.SetActive(false);
        map.stageParticle = Child(t, "StageParticle").AddComponent<ParticleSystem>();

        map.readyWindow = Window(t, "ReadyWindow");
        // This path must match the one used by Item.
        var items = Child(Child(map.readyWindow.transform, "Panel").transform, "DraggablePanel").transform;
        foreach (var name in Items)
        {
            // Each entry is a buy button, so it has its own buy window. Tests read its Title,
            // Sprite, Lock and Check children, and Check starts hidden.
            var item = BuyButton(items, name).transform;
            Label(item, "Title");
            Child(item, "Sprite").AddComponent<UISprite>();
            Child(item, "Lock").AddComponent<UISprite>();
            Child(item, "Check").SetActive(false);
        }
        map.heart = Child(t, "Heart").AddComponent<Heart>();
        map.treasureWindow = Child(t, "TreasureWindow");
        map.treasureWindow.SetActive(false);
        map.treasureSprite = Child(map.treasureWindow.transform, "TreasureSprite").AddComponent<UISprite>();
        map.treasureItem = Child(map.treasureWindow.transform, "TreasureItem").AddComponent<UISprite>();
        map.treasureNum = Label(map.treasureWindow.transform, "TreasureNum");

        map.unlockWindow = Window(t, "UnlockWindow");
        // Read by the Text helper in MapPlayTests.
        Child(map.unlockWindow.transform, "UnlockItemSprite").AddComponent<UISprite>();
        Label(map.unlockWindow.transform, "UnlockItemName");
        Label(map.unlockWindow.transform, "UnlockPowerText");

        map.diamondNum = Label(t, "DiamondNum");
        map.stageStarNum = Label(t, "StageStarNum");
        map.playLock = Child(t, "PlayLock");
        map.playLockWindow = Window(t, "PlayLockWindow");

        // Activation starts the manager with all fields set.
        root.SetActive(true);
        return map;
    }

    /// <summary>A shop button with its closed buy window.</summary>
    public static BuyDiamondButton BuyButton(Transform parent, string name)
    {
        var button = Child(parent, name).AddComponent<BuyDiamondButton>();
        // The buy window is a child named BuyWindow, closed to begin with.
        button.buyWindow = Window(button.transform, "BuyWindow");
        return button;
    }

    static GameObject WorldButton(Transform parent, string name)
    {
        // The button sits under a "<name>Frame" parent, so the difficult button's parent is the
        // frame.
        var button = Child(Child(parent, name + "Frame").transform, name);
        button.AddComponent<UISprite>();
        button.AddComponent<BoxCollider>();
        return button;
    }

    /// <summary>The ready window's item entry, such as "RainbowBlock".</summary>
    public static Transform Item(this StageSelectManager map, string name)
    {
        // The path must follow Build's hierarchy; FindChild returns null for a name that isn't
        // there.
        return map.readyWindow.transform.FindChild("Panel/DraggablePanel/" + name);
    }
}
