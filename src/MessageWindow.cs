using UnityEngine;

/// <summary>
/// A window with a message: its window object shows while openFlag is true.
/// </summary>
public class MessageWindow : MonoBehaviour
{
    public GameObject window;
    public UILabel label;

    public bool openFlag
    {
        get { return window.activeSelf; }
        set { window.SetActive(value); }
    }

    public string text
    {
        get { return label.text; }
        set { label.text = value; }
    }

    public void Open()
    {
        openFlag = true;
    }
}
