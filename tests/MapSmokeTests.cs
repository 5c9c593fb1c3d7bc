/*
 * Runs one pass from map to stage: with 12 stages cleared, the map builds icons 001 to 100 and
 * leaves stage 13 unlocked and stage 14 locked. A click then opens the ready window, and Play
 * loads the Stage scene and spends one life.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MapSmokeTests : GameTest
{
    [Fact]
    public void TwelveClearedThenClickAndPlay()
    {
        var save = NewSaveData();
        for (int i = 0; i < 12; i++) save.data.stageStars.Add(1);
        bool stageLoaded = false;
        new GameObject("Boot").AddComponent<SceneManager2>().fadeSprite = new GameObject("Fade").AddComponent<UIPanel>();
        SceneManager2.instance.fadeTime = 0.5f;
        Host.scenes["Stage"] = () => stageLoaded = true;
        var map = MapScene.Build();
        Host.Frame(0.1f);
        Assert.Equal("001", map.stageIconsAll.First().name);
        Assert.Equal("100", map.stageIconsAll.Last().name);
        // Index 12 is stage 13, the first uncleared stage, so it is open while the next one is
        // locked.
        Assert.False(map.stageIconsAll[12].lockIcon.gameObject.activeSelf);
        Assert.True(map.stageIconsAll[13].lockIcon.gameObject.activeSelf);
        map.stageIconsAll[12].SendMessage("OnClick");
        Assert.True(map.readyWindow.openFlag);
        Assert.Equal(13, StageData.stageNumber);
        map.SendMessage("Play");
        Assert.True(Host.RunUntil(() => stageLoaded));
        // Starting from five lives, one was spent on Play.
        Assert.Equal(4, save.data.chancePoint);
    }
}
