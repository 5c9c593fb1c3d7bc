/*
 * Exposes device, locale and version details from UserData as static properties, most of them
 * passing the value straight through. DeviceId tries UserData.DeviceId, then UserData.MacAddress,
 * then the string stored in PlayerPrefs under DeviceIdKey, and returns the first non-empty one or
 * an empty string.
 */
using Cross;
using Cross.Android;
using UnityEngine;

public class Utility : Singleton<Utility>
{
    private const string DeviceIdKey = "Utility.DeviceIdKey";

    /// <summary>
    /// Compares with "jp" without regard to case; a null CountryCode would throw here.
    /// </summary>
    public static bool Japanese { get { return CountryCode.ToLower () == "jp"; } }

    /// <summary>
    /// 広告IDを取得します
    /// </summary>
    public static string AdvertisingId { get { return UserData.AdvertisingId; } }

    /// <summary>
    /// デバイスIDを取得します
    /// </summary>
    public static string DeviceId
    {
        // The stored value is returned only when both UserData values are empty, so setting it
        // changes the getter's result only in that case.
        set 
        { 
            PlayerPrefs.SetString (DeviceIdKey, value);
            // Writes PlayerPrefs to disk now rather than waiting for shutdown.
            PlayerPrefs.Save ();
        }
        get
        {
            var result = UserData.DeviceId;
            if (!string.IsNullOrEmpty(result))
            {
                return result;
            }

            result = UserData.MacAddress;
            if (!string.IsNullOrEmpty(result))
            {
                return result;
            }

            return PlayerPrefs.GetString(DeviceIdKey, string.Empty);
        }
    }

    /// <summary>
    /// デバイスの種類を取得します
    /// </summary>
    public static string DeviceModel { get { return UserData.DeviceModel; } }

    /// <summary>
    /// SIMによる国コードを取得します
    /// </summary>
    public static string CountryCode { get { return UserData.CountryCode; } }

    /// <summary>
    /// SIMによる国コードを取得します
    /// </summary>
    public static string CountryCodeSim { get { return UserData.CountryCodeSim; } }

    /// <summary>
    /// 言語による国コードを取得します
    /// </summary>
    public static string CountryCodeSimOrLanguage { get { return UserData.CountryCodeSimOrLanguage; } }

    /// <summary>
    /// バージョンコードを取得します
    /// </summary>
    public static int VersionCode { get { return UserData.VersionCode; } }

    /// <summary>
    /// バージョン名を取得します
    /// </summary>
    public static string VersionName { get { return UserData.VersionName; } }
}
