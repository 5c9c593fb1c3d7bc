/*
 * Sets the device plugin's reported facts and checks what Utility derives from them. This covers
 * the device id fallback order and how Utility picks the country and Japanese flag.
 */
using UnityEngine;
using Xunit;
using Device = cross.android.DevicePlugin;

public class DeviceTests : GameTest
{
    [Fact]
    public void UtilityReadsTheDevicesFacts()
    {
        Device.Model = "Pixel";
        Device.AdvertisingId = "ad-1";
        Device.VersionCode = 42;
        Device.VersionName = "1.2";
        // These are the host's defaults after a reset: device id "device-1" and country "jp".
        Assert.Equal("device-1", Utility.DeviceId);
        Assert.Equal("jp", Utility.CountryCode);
        Assert.True(Utility.Japanese);
        Assert.Equal(42, Utility.VersionCode);
        Assert.Equal("1.2", Utility.VersionName);
        Assert.Equal("ad-1", Utility.AdvertisingId);
    }

    [Fact]
    public void DeviceIdFallsBackToMacThenKeptValue()
    {
        // The value written here survives Host.Reset, yet the device's own id still wins over it.
        Utility.DeviceId = "kept";
        Host.Reset();
        Assert.Equal("device-1", Utility.DeviceId);
        Device.DeviceId = "";
        Device.MacAddress = "mac";
        Assert.Equal("mac", Utility.DeviceId);
        Device.MacAddress = "";
        // With both the device id and the MAC empty, the written value is used.
        Assert.Equal("kept", Utility.DeviceId);
    }

    [Fact]
    public void SimCountryFirstThenLanguageAndJapaneseIgnoresCase()
    {
        Device.SimCountry = "JP";
        Device.LanguageCountry = "us";
        // The SIM country comes before the language country, and "JP" in capitals still counts as
        // Japanese.
        Assert.True(Utility.Japanese);
        Assert.Equal("JP", Utility.CountryCodeSimOrLanguage);
        Device.SimCountry = "";
        Assert.Equal("", Utility.CountryCodeSim);
        Assert.Equal("us", Utility.CountryCodeSimOrLanguage);
        Assert.False(Utility.Japanese);
    }
}
