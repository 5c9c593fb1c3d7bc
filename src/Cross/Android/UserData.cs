/*
 * Each property calls the matching getter on the Java plug-in every time it is read. Nothing is
 * cached, so every read crosses into Java again.
 */
using UnityEngine;

namespace Cross.Android
{
    /// <summary>
    /// The device's facts, read from the platform plug-in.
    /// </summary>
    public static class UserData
    {
        private const string PluginClass = "cross.android.DevicePlugin";

        /// <summary>
        /// T must match the Java getter's return type; the properties here use only string and int.
        /// </summary>
        private static T Call<T>(string method)
        {
            return new AndroidJavaClass(PluginClass).CallStatic<T>(method);
        }

        public static string DeviceModel { get { return Call<string>("getDeviceModel"); } }

        public static string DeviceId { get { return Call<string>("getDeviceId"); } }

        public static string MacAddress { get { return Call<string>("getMacAddress"); } }

        /// <summary>
        /// Calls the same getter as CountryCodeSim, so both properties return the same value.
        /// </summary>
        public static string CountryCode { get { return Call<string>("getCountryCodeSim"); } }

        public static string CountryCodeSim { get { return Call<string>("getCountryCodeSim"); } }

        public static string CountryCodeSimOrLanguage { get { return Call<string>("getCountryCodeSimOrLanguage"); } }

        public static int VersionCode { get { return Call<int>("getVersionCode"); } }

        public static string VersionName { get { return Call<string>("getVersionName"); } }

        public static string AdvertisingId { get { return Call<string>("getAdvertisingId"); } }
    }
}
