// Test support: a fresh host, save folder, device and game-server stand-in for every test. The
// tests run one at a time, since the engine's state and the game's singletons are static.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    protected readonly GameServer server = new GameServer();
    readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Host.Reset();
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dataPath);
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.url);
        cross.android.DevicePlugin.DeviceId = "device-1";
        cross.android.DevicePlugin.MacAddress = string.Empty;
        cross.android.DevicePlugin.SimCountry = "jp";
        cross.android.DevicePlugin.LanguageCountry = string.Empty;
        cross.android.DevicePlugin.Model = string.Empty;
        cross.android.DevicePlugin.AdvertisingId = string.Empty;
        cross.android.DevicePlugin.VersionName = string.Empty;
        cross.android.DevicePlugin.VersionCode = 0;
        cross.android.NotificationPlugin.Scheduled.Clear();
        cross.android.BillingPlugin.SetPaid(false, null);
        FB.friends.Clear();
        foreach (WorldManager.Mode mode in Enum.GetValues(typeof(WorldManager.Mode)))
        {
            WorldManager.worldMode = mode;
            WorldManager.SetWorldNumber(-1);
        }
        WorldManager.worldMode = WorldManager.Mode.Normal;
        StageData.stageNumber = 0;
        DifficultStageData.stageNumber = 0;
        BlockManager.startCreateBlocks.Clear();
        StageSelectManager.firstFlag = true;
        MainManager.sendTimePlayUnlockFlag = false;
    }

    public void Dispose()
    {
        Host.Reset();
        server.Dispose();
        if (Directory.Exists(dataPath)) Directory.Delete(dataPath, true);
    }

    /// <summary>A SaveData on its own object, awake, as a scene holds it.</summary>
    protected static SaveData NewSaveData()
    {
        return new GameObject("SaveData").AddComponent<SaveData>();
    }

    /// <summary>Runs frames until the server has had count requests on the route.</summary>
    protected List<GameServer.Request> WaitFor(string route, int count = 1)
    {
        Assert.True(Host.RunUntil(() => server.Requests(route).Count >= count), "no " + route);
        return server.Requests(route);
    }
}
