using UnityEngine;
using Xunit;

public class BootTests : GameTest
{
    [Fact]
    public void BootFadesOutLoadsTitleAndFadesIn()
    {
        bool titleBuilt = false;
        Host.scenes["Title"] = () => { titleBuilt = true; new GameObject("Title"); };
        var main = BootScene.Build();
        var fade = SceneManager2.instance.fadeSprite;

        Host.Frame(0.1f);
        Assert.True(fade.alpha >= 1f);
        Assert.True(Host.RunUntil(() => titleBuilt));
        Assert.True(main.gameObject.activeInHierarchy);
        Assert.True(Host.RunUntil(() => fade.alpha <= 0f));
        Assert.NotNull(GameObject.Find("Title"));
    }
}
