/*
 * Builds the boot and scene-switching objects and steps frames until each fade and scene swap is
 * seen. The first test registers a builder for the Title scene with the host and follows a boot
 * from fade-out to fade-in. The second drives SceneManager's develop start-up and a later
 * SceneChange.
 */
using UnityEngine;
using Xunit;

public class BootTests : GameTest
{
    [Fact]
    public void BootFadesOutLoadsTitleAndFadesIn()
    {
        bool titleBuilt = false;
        // The builder flags when the host loads Title, so the test can wait for the load.
        Host.scenes["Title"] = () => { titleBuilt = true; new GameObject("Title"); };
        var main = BootScene.Build();
        var fade = SceneManager2.instance.fadeSprite;

        Host.Frame(0.1f);
        Assert.True(fade.alpha >= 1f);
        Assert.True(Host.RunUntil(() => titleBuilt));
        // The boot object still stands after the load has destroyed the other roots.
        Assert.True(main.gameObject.activeInHierarchy);
        Assert.True(Host.RunUntil(() => fade.alpha <= 0f));
        Assert.NotNull(GameObject.Find("Title"));
    }

    [Fact]
    public void SceneChangeFadesOutShowsTheChosenRootAndFadesIn()
    {
        var go = new GameObject("Scenes");
        go.SetActive(false);
        var manager = go.AddComponent<SceneManager>();
        var title = new GameObject("TitleRoot");
        var game = new GameObject("GameRoot");
        manager.sceneObject = new[] { new SceneManager.SceneObject(title, SceneManager.Scene.Title), new SceneManager.SceneObject(game, SceneManager.Scene.Game) };
        manager.scene = SceneManager.Scene.Title;
        // The develop setting starts on Game even though the scene field says Title.
        manager.develop = new SceneManager.Develop(true, SceneManager.Scene.Game);
        manager.load = BootScene.Child(go.transform, "Load").AddComponent<LoadManager>();
        manager.load.fadeSprite = manager.load.gameObject.AddComponent<UISprite>();
        go.SetActive(true);

        Host.Frame(0.1f);
        // The chosen root is not yet shown in the first frame, while the fade is still running.
        Assert.False(game.activeSelf);
        Assert.True(Host.RunUntil(() => game.activeSelf));
        // Once shown, the game root is a root object with no parent, and the loader hides itself
        // after fading fully in.
        Assert.Null(game.transform.parent);
        Assert.True(Host.RunUntil(() => !manager.load.gameObject.activeSelf));
        Assert.Equal(0f, manager.load.fadeSprite.alpha);

        manager.SceneChange(SceneManager.Scene.Title);
        Assert.True(Host.RunUntil(() => title.activeSelf));
        Assert.False(game.activeSelf);
        Assert.Equal(SceneManager.Scene.Title, manager.scene);
    }
}
