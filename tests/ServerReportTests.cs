/*
 * Drives MainManager's start-up against a fake server and checks what it reports and what it
 * saves. Launch writes a save, builds the boot scene and runs one frame. The tests then advance
 * time with Host.Frame, pause or quit, and read back the requests the server got or the save
 * stored in PlayerPrefs. Row and Opens fill the server's incentive table to test which row the
 * information dialog shows.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

public class ServerReportTests : GameTest
{
    /// <summary>A new start on the saved game (edit: on a new save), one frame run.</summary>
    MainManager Launch(Action<SaveData.Data> edit = null)
    {
        Host.Reset();
        var save = NewSaveData();
        if (edit != null)
        {
            // The data is replaced before the edit, so an edited launch starts from default fields
            // and only the edit's values differ.
            save.data = new SaveData.Data();
            edit(save.data);
        }
        save.Save();
        var main = BootScene.Build();
        Host.Frame(0.1f);
        return main;
    }

    static SaveData.Data Saved()
    {
        // A missing key parses as an empty object, giving a Data with default fields.
        return JsonUtility.FromJson<SaveData.Data>(PlayerPrefs.GetString("SaveData.data", "{}"));
    }

    /// <summary>
    /// The optional arguments fill the filter columns: every to intervalVolume, once to
    /// isOneTimeOnly, stages to intervalType; every row grants incentiveVolume 2 of incentiveType
    /// 8.
    /// </summary>
    static Dictionary<string, object> Row(int id, int active = 1, int every = 0, int once = 0, int stages = 0)
    {
        return new Dictionary<string, object>
        {
            ["id"] = id, ["activeFlg"] = active, ["dispType"] = 0, ["intervalType"] = stages,
            ["intervalVolume"] = every, ["isOneTimeOnly"] = once, ["incentiveType"] = 8,
            ["incentiveVolume"] = 2, ["title"] = "T" + id, ["message"] = "M" + id,
            ["textOk"] = "OK", ["textNg"] = "NG", ["url"] = "https://x/" + id,
        };
    }

    /// <summary>Starts with the rows on the server; true if the answer opened the dialog.</summary>
    bool Opens(Action<SaveData.Data> edit, params Dictionary<string, object>[] rows)
    {
        server.incentiveTable.Clear();
        server.incentiveTable.AddRange(rows);
        var main = Launch(edit);
        // incentiveFlag is private and read by reflection; it turning non-null marks the incentive
        // answer as handled, and only then is openFlag read.
        var answer = typeof(MainManager).GetField("incentiveFlag", BindingFlags.NonPublic | BindingFlags.Instance);
        Assert.True(Host.RunUntil(() => answer.GetValue(main) != null));
        return main.informationDialog.openFlag;
    }

    [Fact]
    public void FirstLaunchReportsOnceAndPauseSavesLoginAndPlayTime()
    {
        Launch();
        Host.Frame(5f);
        long before = DateTime.Now.Ticks;
        Host.Pause(true);
        var saved = Saved();
        Assert.Equal(1, saved.loginTotal);
        // Five seconds of frames before the pause are saved as a play time of 5.
        Assert.Equal(5, saved.playTime);
        Assert.InRange(saved.logoutTime, before, DateTime.Now.Ticks);
        Assert.Equal("0", WaitFor("history/insertUserAction")[0].fields["action_category"]);
        Assert.Equal("5", WaitFor("history/insertUserLogin")[0].fields["total_playtime"]);

        Launch();
        Host.Frame(3f);
        Host.Pause(true);
        Host.Pause(false);
        Host.Frame(2f);
        Host.Pause(true);
        // Play time adds up across launches: 5 from the first, then 3 and 2 around the second
        // launch's pauses, giving 10; the two pauses add no login, so loginTotal is 2.
        Assert.Equal(10, Saved().playTime);
        Assert.Equal(2, Saved().loginTotal);
        // Each of the three pauses sends a login report, while the action report stays single
        // across both launches.
        WaitFor("history/insertUserLogin", 3);
        Assert.Single(server.Requests("history/insertUserAction"));
    }

    [Fact]
    public void StatusReportKeepsServerIdsOnlyIntoAnEmptySave()
    {
        Launch();
        var status = WaitFor("user/updateUserStatus")[0].fields;
        Assert.Equal("device-1", status["device_id"]);
        Assert.Equal("JP", status["country_code"]);
        // The server's user id 1 and the device id are stored here because this save starts
        // without ids.
        Assert.True(Host.RunUntil(() => Saved().user_id == 1));
        Assert.Equal("device-1", Saved().deviceId);

        // This save already holds ids, so after the status round trip and the quit it keeps the
        // values from the edit.
        var main = Launch(d => { d.deviceId = "mine"; d.user_id = 7; });
        main.StartCoroutine(main.Wait());
        Assert.True(Host.RunUntil(() => Host.HasQuit));
        Assert.Equal(7, SaveData.instance.data.user_id);
        Assert.Equal("mine", SaveData.instance.data.deviceId);
    }

    [Fact]
    public void AdSettingsLoadAndGetAdFlagFindsItsRow()
    {
        server.adTable.Add(new Dictionary<string, object> { ["id"] = 3, ["percentage"] = 30 });
        server.adTable.Add(new Dictionary<string, object> { ["id"] = 5, ["percentage"] = 50, ["string01"] = "top" });
        var main = Launch();
        Assert.True(Host.RunUntil(() => main.adList != null));
        Assert.Equal(50, main.GetAdFlag(5).percentage);
        Assert.Equal("top", main.GetAdFlag(5).string01);
        // Lookup is by id, so 4, absent from the table, gives null.
        Assert.Null(main.GetAdFlag(4));
    }

    [Fact]
    public void InformationDialogOpensAndOkGrantsKeepsIdAndOpensUrl()
    {
        server.incentiveTable.Add(Row(9, once: -1));
        var main = Launch();
        Assert.True(Host.RunUntil(() => main.informationDialog.openFlag));
        Assert.Equal("T9", main.informationDialogTitle.text);
        Assert.Equal("M9", main.informationDialog.text);
        Assert.Equal("OK", main.informationDialogPositiveLabel.text);
        Assert.Equal("NG", main.informationDialogNegativeLabel.text);

        main.SendMessage("InformationDialogPositive");
        // The OK adds the row's incentiveVolume of 2 to diamondPoint and records id 9 in the ok
        // list.
        Assert.Equal(2, SaveData.instance.data.diamondPoint);
        Assert.True(SaveData.instance.GetDialogOkIdList(9));
        Assert.Equal("https://x/9", Host.LastOpenedUrl);
    }

    [Fact]
    public void DialogShowsFirstActiveRowPastItsFilters()
    {
        // Row 1 is inactive, so the first row shown is 2, not 3.
        Assert.True(Opens(d => { }, Row(1, active: 0), Row(2), Row(3)));
        Assert.Equal("T2", MainManager.instance.informationDialogTitle.text);
        // With every set to 2, a fresh save gets no dialog while a save with loginTotal 1 does; a
        // once row already in the ok list is skipped; a stages 2 row needs two stars, not one.
        Assert.False(Opens(d => { }, Row(4, every: 2)));
        Assert.True(Opens(d => d.loginTotal = 1, Row(4, every: 2)));
        Assert.False(Opens(d => d.dialogOkIdList.Add(5), Row(5, once: -1)));
        Assert.False(Opens(d => d.stageStars.Add(1), Row(6, stages: 2)));
        Assert.True(Opens(d => d.stageStars.AddRange(new[] { 1, 1 }), Row(6, stages: 2)));
    }

    [Fact]
    public void ApplicationQuitSavesReportsAndQuitsOnceAnswered()
    {
        var main = Launch();
        Host.Frame(4f);
        // ApplicationQuit saves at once but quits only after the server answers, so HasQuit is
        // still false here.
        main.ApplicationQuit();
        Assert.False(Host.HasQuit);
        Assert.Equal(4, Saved().playTime);
        Assert.NotEqual(0, Saved().logoutTime);
        Assert.True(Host.RunUntil(() => Host.HasQuit));
        Assert.Equal("4", WaitFor("history/insertUserLogin")[0].fields["total_playtime"]);
        WaitFor("user/updateUserStatus", 2);

        // With no server the failures clear the flags, and it still quits.
        main = Launch();
        // Disposing the server makes the requests fail; the quit must still follow.
        server.Dispose();
        main.ApplicationQuit();
        Assert.False(Host.HasQuit);
        Assert.True(Host.RunUntil(() => Host.HasQuit));
    }

    [Fact]
    public void WaitQuitsOnlyOnceStatusAndLoginAreAnswered()
    {
        var main = Launch();
        Assert.True(Host.RunUntil(() => SaveData.instance.data.user_id == 1));
        // InitUserStatus sends another status request, and Wait must hold the quit until it and
        // the login report are answered.
        main.InitUserStatus();
        main.StartCoroutine(main.Wait());
        Assert.False(Host.HasQuit);
        Assert.True(Host.RunUntil(() => Host.HasQuit));

        main = Launch(d => { });
        Assert.True(Host.RunUntil(() => SaveData.instance.data.user_id == 1));
        // The debug flag and a pause before Wait still lead to a quit, but not within the
        // StartCoroutine call itself.
        main.debugFlag = true;
        Host.Pause(true);
        main.StartCoroutine(main.Wait());
        Assert.False(Host.HasQuit);
        Assert.True(Host.RunUntil(() => Host.HasQuit));
    }
}
