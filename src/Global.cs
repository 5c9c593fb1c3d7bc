/// <summary>
/// Values shared by every scene.
/// </summary>
public static class Global
{
    public static string deviceId { get { return Utility.DeviceId; } }

    // Upper case, since callers compare it with "JP".
    public static string country { get { return Utility.CountryCode.ToUpper(); } }

    // The in-scene SceneManager, set in its Awake.
    public static SceneManager scene;
}
