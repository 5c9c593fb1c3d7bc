/*
 * Checks the map's world layout, world and mode switches, readouts, shop buttons, ready-window
 * items and treasure frame. Open rebuilds the map on one shared SaveData with the given numbers of
 * cleared normal and difficult stages, sets the world first unless given null, and runs one frame.
 * Items and Titles read one child of every ready-window entry, in MapScene.Items order, as
 * strings.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static WorldManager;
using static BlockManager;

public class MapTests : GameTest
{
    SaveData save;
    StageSelectManager map;

    void Open(int cleared, int difficult = 0, int? world = -1)
    {
        // Removes the previous map so a single manager receives the messages and frames.
        if (map) Object.Destroy(map.gameObject);
        // The same save is reused across Open calls in a test, so state carries over between mode
        // switches.
        save = save ?? NewSaveData();
        save.data.stageStars = Enumerable.Repeat(2, cleared).ToList();
        save.stageStarsData.difficult = Enumerable.Repeat(3, difficult).ToList();
        // -1 lets the map pick the world from the cleared count (250 cleared opens world 2). null
        // keeps the world the mode already holds.
        if (world.HasValue) SetWorldNumber(world.Value);
        StageSelectManager.firstFlag = true;
        map = MapScene.Build();
        Host.Frame(0.1f);
    }

    string[] Items(string child, System.Func<Transform, object> read)
    {
        // Concatenating with "" turns each value into a string, so booleans read "True" and
        // "False".
        return MapScene.Items.Select(n => "" + read(map.Item(n).FindChild(child))).ToArray();
    }

    string[] Titles() => Items("Title", t => t.GetComponent<UILabel>().text);

    [Fact]
    public void WorldOneIconsButtonsCamera()
    {
        // World 1 holds stages 101 to 200. Icon 6 is stage 107: 6 % 5 = 1 gives x 100, and row 6 /
        // 5 = 1 gives y 200. Once the copies exist, all templates are hidden.
        Open(200, world: 1);
        Assert.Equal(100, map.stageIconsAll.Count);
        var icon = map.stageIconsAll[6];
        Assert.Equal(("101", "107"), (map.stageIconsAll[0].name, icon.name));
        Assert.Equal((100f, 200f), (icon.transform.localPosition.x, icon.transform.localPosition.y));
        Assert.All(map.stageIcons, t => Assert.False(t.gameObject.activeSelf));
        Assert.True(map.prevWorldButton.activeSelf);
        Assert.True(map.nextWorldButton.activeSelf);
        var b = map.difficultWorldButton;
        Assert.Equal("stage_icon_2", b.GetComponent<UISprite>().spriteName);
        Assert.True(b.GetComponent<BoxCollider>().enabled);
        Assert.Equal("background", map.background.spriteName);
        Assert.Equal(199, StageData.stageNumber);
        // The camera sits 19 rows of 200 down the map.
        Assert.Equal(19 * 200f, map.dragCamera.transform.localPosition.y);
    }

    [Fact]
    public void ButtonsAndDifficultLockByCleared()
    {
        // At 48 cleared the difficult button is blacked out, with its collider and BreathMove off
        // and the Unlock hint shown. At 49 it is enabled.
        Open(48);
        Assert.Equal(0, GetWorldNumber());
        Assert.False(map.prevWorldButton.activeSelf);
        Assert.False(map.nextWorldButton.activeSelf);
        var b = map.difficultWorldButton;
        Assert.Equal(Color.black, b.GetComponent<UISprite>().color);
        Assert.False(b.GetComponent<BoxCollider>().enabled);
        Assert.False(b.transform.parent.GetComponent<BreathMove>().enabled);
        Assert.True(b.transform.parent.FindChild("Unlock").gameObject.activeSelf);

        Open(49);
        Assert.True(map.difficultWorldButton.GetComponent<BoxCollider>().enabled);
        // In world 1, with 199 cleared, there is no next button. 250 cleared opens world 2 with
        // its 50 icons.
        Open(199, world: 1);
        Assert.False(map.nextWorldButton.activeSelf);
        Open(250);
        Assert.Equal(2, GetWorldNumber());
        Assert.Equal((50, "250"), (map.stageIconsAll.Count, map.stageIconsAll.Last().name));
        Assert.False(map.nextWorldButton.activeSelf);

        // Difficult mode uses background_2, and its button shows stage_icon_1.
        worldMode = Mode.Difficult;
        Open(0, 100);
        Assert.Equal(0, GetWorldNumber());
        Assert.False(map.nextWorldButton.activeSelf);
        Assert.Equal("stage_icon_1", map.difficultWorldButton.GetComponent<UISprite>().spriteName);
        Assert.Equal("background_2", map.background.spriteName);
        Assert.Equal(99, DifficultStageData.stageNumber);
    }

    [Fact]
    public void ReadoutsAndShopButtons()
    {
        RankingManager.stageSelectToRankingFlag = false;
        Open(3, 1);
        var d = save.data;
        (d.chancePoint, d.addChanceTimer, d.addChance, d.diamondPoint) = (2, 125.5f, 1, 7);
        (d.hammerPoint, d.continuePoint, d.rainbowPoint, d.slowPoint, d.bombPoint, d.crossPoint) = (1, 2, 3, 4, 5, 8);
        Host.Frame(0.1f);
        // 125.5 s left shows as 02:05. With 2 lives, the rest-life label is empty and the shop
        // life label is a single space.
        Assert.Equal(("02:05", "", " "), (map.timerLabel.text, map.restLifeText.text, map.shopLifeText[0].text));
        var shop = new[] { map.shopHammerText, map.shopContinueText, map.shopRainbowText, map.shopLifeLimitPlusText,
            map.shopSlowText, map.shopBombText, map.shopCrossText };
        Assert.Equal(new[] { "x1", "x2", "x3", "x6", "x4", "x5", "x8" }, shop.Select(l => l[0].text));
        // The star count 6 comes from 3 normal stages at 2 stars each.
        Assert.Equal(("7", "6"), (map.diamondNum.text, map.stageStarNum.text));
        // The login bonus opens on a first entry to the map.
        Assert.True(map.loginBonusWindow.gameObject.activeSelf);

        foreach (var m in "OpenShopWindow OpenDiamondShopWindow OpenLifePointBuyWindow SetRankingToStage".Split())
        {
            map.SendMessage(m);
        }
        Assert.True(map.shopWindow.openFlag && map.diamondShopWindow.openFlag && map.lifePointBuyButton.buyWindow.openFlag);
        Assert.True(RankingManager.stageSelectToRankingFlag);
    }

    [Fact]
    public void LifeCapIsChanceMaxPlusAddChance()
    {
        // The cap is 5 + 2 = 7. At 7 lives no timer is shown and the rest label reads "+2".
        Open(0);
        (save.data.chancePoint, save.data.addChance) = (7, 2);
        Host.Frame(0.1f);
        Assert.Equal(("", "+2", "+2"), (map.timerLabel.text, map.restLifeText.text, map.shopLifeText[0].text));
        save.data.chancePoint = 6;
        Host.Frame(0.1f);
        // One below the cap, the timer shows a full 600 s as 10:00.
        Assert.Equal(("10:00", ""), (map.timerLabel.text, map.restLifeText.text));
        (save.data.chancePoint, save.data.addChance) = (5, 0);
        Host.Frame(0.1f);
        Assert.Equal(("", ""), (map.timerLabel.text, map.restLifeText.text));
    }

    [Fact]
    public void SwitchesSetWorldModeAndFirstFlag()
    {
        // Each mode keeps its own world: Normal opens on world 1, Difficult on its world 0.
        Open(137, 7);
        Assert.Equal(("101", "200"), (map.stageIconsAll[0].name, map.stageIconsAll.Last().name));
        map.SendMessage("SetDifficultWorld");
        Open(137, 7, null);
        Assert.Equal(("001", "100"), (map.stageIconsAll[0].name, map.stageIconsAll.Last().name));
        Assert.Equal("009", map.stageIconsAll.First(i => i.lockIcon.gameObject.activeSelf).name);
        map.SendMessage("SetDifficultWorld");
        Open(137, 7, null);
        Assert.Equal(("101", "200"), (map.stageIconsAll[0].name, map.stageIconsAll.Last().name));

        Open(200, world: 1);
        // Going from world 1 to 2, then back twice to 0, shows the anime filter during the move.
        map.SendMessage("SetNextWorld");
        Assert.Equal(2, GetWorldNumber());
        Assert.Null(map.prevWorldButton.GetComponent<BoxCollider>());
        map.SendMessage("SetPrevWorld");
        map.SendMessage("SetPrevWorld");
        Assert.Equal(0, GetWorldNumber());
        Assert.True(map.animeFilter.activeSelf);

        // Each Set...World message sets the mode by index and raises firstFlag. SetDifficultWorld
        // goes from Normal to Difficult, and back to Normal from Difficult and from Event1.
        var names = "Difficult Difficult Sunday Monday Tuesday Wednesday Thursday Friday Event1 Difficult".Split();
        var modes = new[] { 1, 0, 2, 3, 4, 5, 6, 7, 8, 0 };
        for (int i = 0; i < names.Length; i++)
        {
            StageSelectManager.firstFlag = false;
            map.SendMessage("Set" + names[i] + "World");
            Assert.Equal((Mode)modes[i], worldMode);
            Assert.True(StageSelectManager.firstFlag);
        }
    }

    [Fact]
    public void ReadyItemLocksAndBoosterDrops()
    {
        // With 9 cleared, stage 10 has rainbow and slow locked, so their sprites are dimmed to 0.3
        // alpha. Bomb shows x2 and stays checked, cross shows x0, and only Bomb stays among the
        // start blocks.
        Open(9);
        save.data.bombPoint = 2;
        startCreateBlocks.AddRange(new[] { Type.SameColorRelease, Type.Bomb, Type.CrossRelease });
        foreach (var name in MapScene.Items) map.Item(name).FindChild("Check").gameObject.SetActive(true);
        map.stageIconsAll[9].SendMessage("OnClick");
        Assert.Equal(new[] { Type.Bomb }, startCreateBlocks);
        Assert.Equal(new[] { " ", " ", "x2", "x0" }, Titles());
        Assert.Equal(new[] { "True", "True", "False", "False" }, Items("Lock", t => t.gameObject.activeSelf));
        Assert.Equal(new[] { "False", "False", "True", "False" }, Items("Check", t => t.gameObject.activeSelf));
        Assert.Equal(0.3f, map.Item("RainbowBlock").FindChild("Sprite").GetComponent<UISprite>().alpha);

        // In Monday mode no item is locked, the locked items show x0, and the click hides the
        // treasure window.
        worldMode = Mode.Monday;
        map.treasureWindow.SetActive(true);
        map.stageIconsAll[9].SendMessage("OnClick");
        Assert.Equal(new[] { "x0", "x0", "x2", "x0" }, Titles());
        Assert.DoesNotContain("True", Items("Lock", t => t.gameObject.activeSelf));
        Assert.False(map.treasureWindow.activeSelf);
    }

    [Fact]
    public void DifficultTreasureFrame()
    {
        worldMode = Mode.Difficult;
        // With 3 difficult stages cleared, icon 3 is the next stage: it gets frame_6_5 at x -64,
        // with item and count shown. Icon 1 is a cleared stage: it gets frame_6_6 centred, with
        // them hidden.
        Open(0, 3);
        map.stageIconsAll[3].SendMessage("OnClick");
        Assert.True(map.treasureWindow.activeSelf);
        Assert.Equal("frame_6_5", map.treasureSprite.spriteName);
        Assert.Equal(-64f, map.treasureSprite.transform.localPosition.x);
        Assert.True(map.treasureItem.gameObject.activeSelf && map.treasureNum.gameObject.activeSelf);

        map.stageIconsAll[1].SendMessage("OnClick");
        Assert.Equal(2, DifficultStageData.stageNumber);
        Assert.Equal("frame_6_6", map.treasureSprite.spriteName);
        Assert.Equal(0f, map.treasureSprite.transform.localPosition.x);
        Assert.False(map.treasureItem.gameObject.activeSelf || map.treasureNum.gameObject.activeSelf);
    }
}
