// Stand-in for the NGUI user-interface plug-in: only the widgets' state that the game's scripts
// read and write; nothing is drawn.
using System.Linq;
using UnityEngine;

public class UILabel : MonoBehaviour
{
    public string text = string.Empty;
}

public class UISprite : MonoBehaviour
{
    public string spriteName = string.Empty;
    public Color color = Color.white;
    public float alpha = 1f;
    public int depth;
}

public class UIPanel : MonoBehaviour
{
    public float alpha = 1f;
}

public class UIDraggableCamera : MonoBehaviour { }

public class UIDragCamera : MonoBehaviour { }

public static class NGUITools
{
    /// <summary>Sends the message to every active object; an object without a receiver is passed
    /// over.</summary>
    public static void Broadcast(string funcName)
    {
        foreach (var go in Host.objects.ToList().Where(o => o.activeInHierarchy))
        {
            go.Deliver(funcName, null);
        }
    }
}
