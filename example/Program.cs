// The start: the host's part only. It starts the game-server stand-in, builds the boot scene, runs
// frames until the Title scene has faded in and the start-up requests are answered, then quits
// through MainManager.ApplicationQuit.
using System;
using UnityEngine;

public static class Program
{
    public static int Main()
    {
        // The device's facts, where the run has not set them.
        Default("DEVICE_ID", "example-device");
        Default("DEVICE_SIM_COUNTRY", "jp");
        Default("APP_VERSION_CODE", "15");
        Default("APP_VERSION_NAME", "2.0");

        // The server is disposed when Main returns, which is after the quit wait.
        using var server = new GameServer();
        // The address is set before the boot scene is built, so it is already in place when the
        // boot objects start.
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.url);
        server.adTable.Add(new System.Collections.Generic.Dictionary<string, object> { ["id"] = 1, ["percentage"] = 100 });
        // Loading Title creates an object named "Title", and the wait below detects the new scene
        // by finding that object.
        Host.scenes["Title"] = () => new GameObject("Title").AddComponent<UILabel>().text = "Title";

        var main = BootScene.Build();
        Console.WriteLine("[example] boot scene built; lives " + SaveData.instance.data.chancePoint + ", logins so far " + SaveData.instance.data.loginTotal);
        var fade = SceneManager2.instance.fadeSprite;

        Host.Frame(0.1f);
        // The sequence is: fade out to alpha 1, the Title object appears, then the fade returns to
        // 0.
        Host.RunUntil(() => fade.alpha >= 1f);
        Console.WriteLine("[example] faded out (alpha " + fade.alpha + ")");
        Host.RunUntil(() => GameObject.Find("Title") != null);
        Host.RunUntil(() => fade.alpha <= 0f);
        Console.WriteLine("[example] Title faded in (alpha " + fade.alpha + ")");

        // The answer is true only when the ad list is set and each of the two requests has been
        // recorded at least once.
        bool answered = Host.RunUntil(() => main.adList != null
            && server.Requests("user/updateUserStatus").Count > 0
            && server.Requests("user/loadIncentiveFlgResource").Count > 0);
        Console.WriteLine("[example] start-up requests answered: " + answered + "; user_id " + SaveData.instance.data.user_id + ", ads " + main.adList?.adList.Length);

        // The quit happens over later frames, so HasQuit is printed right after this call and then
        // awaited.
        main.ApplicationQuit();
        Console.WriteLine("[example] quitting, waiting for the reports; quit yet: " + Host.HasQuit);
        Host.RunUntil(() => Host.HasQuit);
        Console.WriteLine("[example] quit: " + Host.HasQuit + "; saved logins " + SaveData.instance.data.loginTotal + ", user_id " + SaveData.instance.data.user_id);
        // The exit code is 0 only when the requests were answered and the quit happened; otherwise
        // it is 1.
        return answered && Host.HasQuit ? 0 : 1;
    }

    static void Default(string variable, string value)
    {
        // Only an unset variable gets the default; an empty value counts as set.
        if (Environment.GetEnvironmentVariable(variable) == null) Environment.SetEnvironmentVariable(variable, value);
    }
}
