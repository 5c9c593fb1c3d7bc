using UnityEngine;

/// <summary>
/// One friend's row in FacebookWindow: the name, and the icon that carries the friend's picture
/// (a blank placeholder).
/// </summary>
public class FacebookFriendIndex : MonoBehaviour
{
    public UILabel userName;
    public MeshRenderer icon;
}
