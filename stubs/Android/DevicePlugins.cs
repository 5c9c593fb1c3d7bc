// Stand-ins for the Java side of the game maker's Android plug-ins and the device behind them:
// the device's facts, the reminder schedule and the store's billing. Each answers from its own
// state, which a test sets (the device's facts also from environment variables, for a run).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace cross.android
{
    /// <summary>The device's facts.</summary>
    public static class DevicePlugin
    {
        public static string DeviceId = Setting("DEVICE_ID");
        public static string MacAddress = Setting("DEVICE_MAC_ADDRESS");
        public static string Model = Setting("DEVICE_MODEL");
        public static string SimCountry = Setting("DEVICE_SIM_COUNTRY");
        public static string LanguageCountry = Setting("DEVICE_LANGUAGE_COUNTRY");
        public static int VersionCode = int.TryParse(Setting("APP_VERSION_CODE"), out var code) ? code : 0;
        public static string VersionName = Setting("APP_VERSION_NAME");
        public static string AdvertisingId = Setting("DEVICE_ADVERTISING_ID");

        static string Setting(string variable) { return Environment.GetEnvironmentVariable(variable) ?? string.Empty; }

        public static string getDeviceId() { return DeviceId; }
        public static string getMacAddress() { return MacAddress; }
        public static string getDeviceModel() { return Model; }
        public static string getCountryCodeSim() { return SimCountry; }
        public static string getCountryCodeSimOrLanguage() { return string.IsNullOrEmpty(SimCountry) ? LanguageCountry : SimCountry; }
        public static int getVersionCode() { return VersionCode; }
        public static string getVersionName() { return VersionName; }
        public static string getAdvertisingId() { return AdvertisingId; }
    }

    /// <summary>The device's reminder schedule: it keeps what is scheduled until it is cancelled.</summary>
    public static class NotificationPlugin
    {
        public class Reminder
        {
            public int id;
            public string ticker, title, text;
            public long when, time;
        }

        public static readonly List<Reminder> Scheduled = new List<Reminder>();

        public static void setNotificationSchedule(int id, string ticker, string title, string text, long when, long time)
        {
            cancelNotificationSchedule(id);
            Scheduled.Add(new Reminder { id = id, ticker = ticker, title = title, text = text, when = when, time = time });
        }

        public static void cancelNotificationSchedule(int id) { Scheduled.RemoveAll(r => r.id == id); }

        public static void cancelNotificationAll() { Scheduled.Clear(); }
    }

    /// <summary>The store's billing, which is not rebuilt: every purchase is answered unpaid, with a
    /// failure message to the caller's object, unless a test's own call has set it to pay; then
    /// it answers with an order for the product asked.</summary>
    public static class BillingPlugin
    {
        static string paidPrice;
        static int orders;

        public static void SetPaid(bool paid, string price)
        {
            paidPrice = paid ? price : null;
        }

        public static void purchase(string gameObjectName, string productId)
        {
            var target = GameObject.Find(gameObjectName);
            if (paidPrice == null)
            {
                target.SendMessage("OnPurchaseFailed", "unpaid: " + productId);
                return;
            }
            var order = new Dictionary<string, object>
            {
                ["orderId"] = "ORDER." + (++orders),
                ["packageName"] = "com.example.puzzle",
                ["productId"] = productId,
                ["purchaseTime"] = DateTimeOffset.Now.ToUnixTimeMilliseconds().ToString(),
                ["purchaseToken"] = Guid.NewGuid().ToString("N"),
                ["price"] = paidPrice,
            };
            target.SendMessage("OnPurchaseSucceeded", System.Text.Json.JsonSerializer.Serialize(order));
        }
    }
}
