/*
 * Builds the map scene, a friend-row template inside a Facebook window and the stage-select
 * decorations, then runs one frame. The tests check the cloud sprites chosen for the world mode
 * and which stage icons receive a friend's icon. Decorate returns the names of the stage icons
 * that gained an "Icon(Clone)" child.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static BootScene;

public class FriendsTests : GameTest
{
    /// <summary>
    /// Only scores stored under this key count toward placing a friend's icon.
    /// </summary>
    const string App = "YOUR_FACEBOOK_APP_ID";

    static FB.Friend Friend(string name, params (string app, int score)[] scores)
    {
        return new FB.Friend { name = name, scores = scores.Select(s => new KeyValuePair<string, int>(s.app, s.score)).ToList() };
    }

    static (StageSelectObjects, string[]) Decorate()
    {
        NewSaveData();
        var map = MapScene.Build();
        var row = new GameObject("Row").AddComponent<FacebookFriendIndex>();
        row.userName = Label(row.transform, "Name");
        row.icon = Child(row.transform, "Icon").AddComponent<MeshRenderer>();
        new GameObject("Facebook").AddComponent<FacebookWindow>().friendIndexTemplate = row;
        var root = new GameObject("Objects");
        // The decorations are built inactive and their cloud sprites are set before activation and
        // the frame run.
        root.SetActive(false);
        var objects = root.AddComponent<StageSelectObjects>();
        objects.cloud1 = Child(root.transform, "Cloud1").AddComponent<UISprite>();
        objects.cloud2 = Child(root.transform, "Cloud2").AddComponent<UISprite>();
        root.SetActive(true);
        Host.Frame(0.1f);
        return (objects, map.stageIconsAll.Where(i => i.transform.FindChild("Icon(Clone)") != null).Select(i => i.name).ToArray());
    }

    [Fact]
    public void CloudsOfTheModeAndAFriendsIconOnTheNextStage()
    {
        FB.friends.Add(Friend("Ann", (App, 4)));
        FB.friends.Add(Friend("Bob"));
        var (objects, icons) = Decorate();
        Assert.Equal("object_1", objects.cloud1.spriteName);
        Assert.Equal("object_2", objects.cloud2.spriteName);
        // Ann's score of 4 puts her icon on stage 005, the next one. Bob has no scores, so he gets
        // no icon.
        Assert.Equal(new[] { "005" }, icons);
    }

    [Fact]
    public void OtherAppsAndScoresPastTheLastIconGiveNoIcon()
    {
        WorldManager.worldMode = WorldManager.Mode.Saturday_Sunday;
        FB.friends.Add(Friend("Dan", ("OTHER_APP", 7)));
        FB.friends.Add(Friend("Eve", (App, 100)));
        FB.friends.Add(Friend("Cat", (App, 2), ("OTHER_APP", 50)));
        var (objects, icons) = Decorate();
        // The weekend mode switches the first cloud to its _3 sprite.
        Assert.Equal("object_1_3", objects.cloud1.spriteName);
        // Dan's score belongs to another app, and Eve's 100 lies past the last icon. Cat's own
        // score of 2 puts her on 003, and her other app's 50 is ignored.
        Assert.Equal(new[] { "003" }, icons);
    }
}
