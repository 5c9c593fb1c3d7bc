// The host's part: builds the objects that the boot scene holds, as the engine would load them
// (fields set, then the objects activated). The scene itself is engine data and is not written.
using UnityEngine;

public static class BootScene
{
    /// <summary>One kept object: SceneManager2 with its fade panel, SaveData, MainManager with its
    /// AudioSource and information dialog, and StartManager.</summary>
    public static MainManager Build()
    {
        var root = new GameObject("Main");
        root.SetActive(false);

        var sceneManager2 = root.AddComponent<SceneManager2>();
        sceneManager2.fadeSprite = Child(root.transform, "Fade").AddComponent<UIPanel>();
        sceneManager2.fadeTime = 0.5f;

        var saveData = root.AddComponent<SaveData>();
        root.AddComponent<AudioSource>();
        var main = root.AddComponent<MainManager>();
        main.saveData = saveData;
        main.debugView = Child(root.transform, "DebugView");
        main.debugView.SetActive(false);
        main.informationDialog = Window(root.transform, "InformationDialog");
        main.informationDialogTitle = Label(main.informationDialog.window.transform, "Title");
        main.informationDialogPositiveLabel = Label(main.informationDialog.window.transform, "Positive");
        main.informationDialogNegativeLabel = Label(main.informationDialog.window.transform, "Negative");

        root.AddComponent<StartManager>();
        root.SetActive(true);
        return main;
    }

    public static GameObject Child(Transform parent, string name)
    {
        var child = new GameObject(name);
        child.transform.parent = parent;
        return child;
    }

    public static UILabel Label(Transform parent, string name)
    {
        return Child(parent, name).AddComponent<UILabel>();
    }

    /// <summary>A MessageWindow with its window, closed, and the window's label.</summary>
    public static MessageWindow Window(Transform parent, string name)
    {
        var messageWindow = Child(parent, name).AddComponent<MessageWindow>();
        messageWindow.window = Child(messageWindow.transform, "Window");
        messageWindow.window.SetActive(false);
        messageWindow.label = Label(messageWindow.window.transform, "Label");
        return messageWindow;
    }
}
