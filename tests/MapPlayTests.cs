/*
 * Checks stage-select behaviour around play: the play-lock window's countdown, lifting the lock
 * with enough stars, toggling start boosters, starting a stage with and without a life, the unlock
 * animation after a stage, and the item each stage unlocks. Map writes a number of cleared stages
 * into a shared SaveData, builds the scene and runs one frame. Tests keep changing that save
 * afterwards. Buttons are pressed with SendMessage, naming the handler the way the UI would.
 */
using UnityEngine;
using Xunit;

public class MapPlayTests : GameTest
{
    /// <summary>
    /// Set by Map, then read and changed by each test.
    /// </summary>
    SaveData save;

    StageSelectManager Map(int cleared, int stars = 1)
    {
        save = NewSaveData();
        // The count of stageStars entries is the number of cleared stages, each with the given
        // stars.
        for (int i = 0; i < cleared; i++) save.data.stageStars.Add(stars);
        var map = MapScene.Build();
        Host.Frame(0.1f);
        return map;
    }

    static string Text<T>(StageSelectManager map, string part) where T : class
    {
        // Finds the named child of the unlock window and returns a label's text or a sprite's
        // name. T has to be UILabel or UISprite.
        var c = map.unlockWindow.transform.FindChild(part).GetComponent<T>();
        return c is UILabel l ? l.text : (c as UISprite).spriteName;
    }

    [Fact]
    public void PlayLockWindowCountsDownAndClosesAtZero()
    {
        var map = Map(35);
        map.playLock.SetActive(true);
        map.playLockWindow.openFlag = true;
        Host.Frame(0.1f);
        // Opening the window at 35 cleared starts a 24-hour lock of 86400 s.
        Assert.Equal(86400f, save.data.playLockTimer);
        Assert.Contains("\n24:00:00\n", map.playLockWindow.text);
        Assert.Contains("\n35/84\n", map.playLockWindow.text);
        // 3661.5 s shows as 01:01:01, that is one hour, one minute and one second, with the
        // fraction dropped.
        save.data.playLockTimer = 3661.5f;
        Host.Frame(0.1f);
        Assert.Contains("\n01:01:01\n", map.playLockWindow.text);
        // A negative timer closes the window and hides the lock.
        save.data.playLockTimer = -1f;
        Host.Frame(0.1f);
        Assert.False(map.playLockWindow.openFlag);
        Assert.False(map.playLock.activeSelf);
        Assert.Equal(-1f, save.data.playLockTimer);
    }

    [Fact]
    public void ReadyWindowLiftsPlayLockWithEnoughStars()
    {
        var map = Map(35, 2);
        // 13 stages at 3 stars and 22 at 2 make 83 stars.
        for (int i = 0; i < 13; i++) save.data.stageStars[i] = 3;
        // Icon 34 is stage 35, which opens freely. Icon 35 lies past the lock at stage 35.
        map.stageIconsAll[34].SendMessage("OnClick");
        Assert.False(map.playLock.activeSelf);
        map.stageIconsAll[35].SendMessage("OnClick");
        Assert.True(map.playLock.activeSelf);
        Assert.Equal(35, save.data.playLockStage);

        // 14 stages at 3 stars and 21 at 2 make 84 stars. With that total the next click lifts the
        // lock, clears the timer, moves the lock stage to 60, and reports category "8" with stage
        // "35".
        save.data.stageStars[13] = 3;
        save.data.playLockTimer = 500f;
        map.stageIconsAll[35].SendMessage("OnClick");
        Assert.False(map.playLock.activeSelf);
        Assert.Equal(60, save.data.playLockStage);
        Assert.Equal(-1f, save.data.playLockTimer);
        var fields = WaitFor("history/insertUserAction")[0].fields;
        Assert.Equal("8", fields["action_category"]);
        Assert.Equal("35", fields["action_state01"]);
        Assert.Equal("device-1", fields["device_id"]);

        // Lifting from lock stage 30 moves it to 80.
        save.data.playLockStage = 30;
        map.stageIconsAll[35].SendMessage("OnClick");
        Assert.Equal(80, save.data.playLockStage);
    }

    [Fact]
    public void UseItemTogglesBoosterOrOpensItsBuyWindow()
    {
        var map = Map(4);
        save.data.bombPoint = 1;
        save.data.crossPoint = 1;
        var check = map.Item("BombBlock").FindChild("Check").gameObject;
        // With a bomb in stock, the first UseItem queues one Bomb start block and shows the check.
        // The second removes both.
        map.SendMessage("UseItem", "Bomb");
        Assert.Equal(new[] { BlockManager.Type.Bomb }, BlockManager.startCreateBlocks);
        Assert.True(check.activeSelf);
        map.SendMessage("UseItem", "Bomb");
        Assert.Empty(BlockManager.startCreateBlocks);
        Assert.False(check.activeSelf);

        // In Normal mode CrossRelease does nothing, even with a cross in stock.
        map.SendMessage("UseItem", "CrossRelease");
        Assert.Empty(BlockManager.startCreateBlocks);
        Assert.False(map.Item("CrossBlock").FindChild("Check").gameObject.activeSelf);

        WorldManager.worldMode = WorldManager.Mode.Difficult;
        map.SendMessage("UseItem", "CrossRelease");
        Assert.Equal(new[] { BlockManager.Type.CrossRelease }, BlockManager.startCreateBlocks);
        save.data.bombPoint = 0;
        // These names line up with MapScene.Items, so SameColorRelease goes with RainbowBlock. The
        // first three have no stock, so each opens its buy window.
        var names = new[] { "SameColorRelease", "Slow", "Bomb", "CrossRelease" };
        for (int i = 0; i < 3; i++)
        {
            var window = map.Item(MapScene.Items[i]).GetComponent<BuyDiamondButton>().buyWindow;
            Assert.False(window.openFlag);
            map.SendMessage("UseItem", names[i]);
            Assert.True(window.openFlag);
        }
        // The buy-window paths queue nothing, so only the CrossRelease stays.
        Assert.Single(BlockManager.startCreateBlocks);
    }

    [Fact]
    public void PlayWithoutLifeOpensBuyWindowAndPlay2LoadsEventGame()
    {
        bool loaded = false;
        // A scene manager with a fade panel, plus a registered EventGame scene, make the load
        // visible to the test.
        new GameObject("Boot").AddComponent<SceneManager2>().fadeSprite = new GameObject("Fade").AddComponent<UIPanel>();
        SceneManager2.instance.fadeTime = 0.5f;
        Host.scenes["EventGame"] = () => loaded = true;
        var map = Map(3);
        save.data.chancePoint = 0;
        // With no life, Play opens the life buy window and starts no heart tween.
        map.SendMessage("Play");
        Assert.True(map.lifePointBuyButton.buyWindow.openFlag);
        Assert.Null(map.heart.GetComponent<iTween>());

        save.data.chancePoint = 1;
        map.SendMessage("Play2");
        Assert.NotNull(map.heart.GetComponent<iTween>());
        // The life is still there right after Play2; it is gone by the time EventGame loads.
        Assert.Equal(1, save.data.chancePoint);
        Assert.True(Host.RunUntil(() => loaded));
        Assert.Equal(0, save.data.chancePoint);
    }

    [Fact]
    public void NextStageMotionUnlocksBombThenOpensReadyWindow()
    {
        // Arms the next-stage motion with stage 5 just played and 4 cleared, so opening the map
        // animates the lock on icon 4.
        StageSelectManager.SetNextStageMotion();
        StageSelectManager.firstFlag = false;
        StageData.stageNumber = 5;
        var map = Map(4);
        var icon = map.stageIconsAll[4];
        Assert.True(map.animeFilter.activeSelf);
        Assert.True(icon.lockIcon.gameObject.activeSelf);
        Assert.False(icon.sprite.gameObject.activeSelf);
        Assert.NotNull(icon.lockIcon.GetComponent<iTween>());

        // Frames run until the animation ends and the ready window opens. By then the lock has
        // turned 720 degrees, two full turns.
        Assert.True(Host.RunUntil(() => map.readyWindow.openFlag));
        Assert.Equal(720f, icon.lockIcon.transform.localEulerAngles.z);
        Assert.True(icon.sprite.gameObject.activeSelf);
        Assert.Equal(Vector3.one, icon.sprite.transform.localScale);
        Assert.False(map.animeFilter.activeSelf);
        // Stage 5 unlocks the bomb: one is granted and shown in the unlock window and on the ready
        // item's title.
        Assert.Equal(1, save.data.bombPoint);
        Assert.True(map.unlockWindow.openFlag);
        Assert.Equal("block_16_1", Text<UISprite>(map, "UnlockItemSprite"));
        Assert.Equal("爆弾ブロック", Text<UILabel>(map, "UnlockItemName"));
        Assert.Equal("x1", map.Item("BombBlock").FindChild("Title").GetComponent<UILabel>().text);
    }

    [Fact]
    public void CheckUnlockGrantsEachStagesItemInNormalOnly()
    {
        // "us" gives the English item names.
        cross.android.DevicePlugin.SimCountry = "us";
        var map = Map(0);
        var cases = new[]
        {
            (20, "block_19_1", "RainbowBlock"), (25, "block_21_1", "SlowBlock"),
            (10, "block_14_1", "CrossBlock"), (50, "stage_icon_2", "Special Stage open!"),
        };
        // Each case sets the stage just cleared and calls CheckUnlock directly.
        foreach (var (stage, sprite, name) in cases)
        {
            map.unlockWindow.openFlag = false;
            StageData.stageNumber = stage;
            map.CheckUnlock();
            Assert.True(map.unlockWindow.openFlag);
            Assert.Equal(sprite, Text<UISprite>(map, "UnlockItemSprite"));
            Assert.Equal(name, Text<UILabel>(map, "UnlockItemName"));
        }
        Assert.StartsWith("Special stage with", Text<UILabel>(map, "UnlockPowerText"));
        var d = save.data;
        // Rainbow, slow and cross are each granted once. The bomb is untouched because stage 5 is
        // not among the cases.
        Assert.Equal((1, 1, 1, 0), (d.rainbowPoint, d.slowPoint, d.crossPoint, d.bombPoint));

        map.unlockWindow.openFlag = false;
        // Stage 7 unlocks nothing, and stage 5 in Monday mode grants no bomb, so the window stays
        // closed.
        StageData.stageNumber = 7;
        map.CheckUnlock();
        WorldManager.worldMode = WorldManager.Mode.Monday;
        StageData.stageNumber = 5;
        map.CheckUnlock();
        Assert.False(map.unlockWindow.openFlag);
        Assert.Equal(0, d.bombPoint);
    }
}
