/*
 * Checks that save data survives a pause and a restart, that lives refill while away and in play
 * up to a cap, that a full-recovery reminder is scheduled on pause and removed on resume, that the
 * play lock counts down, lifts and reports to the server, and that the debug flags clear the save
 * and then grant items. Most tests start from BootAway, which writes a save whose logout lies some
 * seconds back and boots on it. Host.Frame then adds in-play time, and Host.Pause moves the game
 * to and from the background.
 */
using System;
using UnityEngine;
using Xunit;

public class LivesAndLockTests : GameTest
{
    /// <summary>
    /// Copies the scheduled reminders into an array, so each Assert.Single or Assert.Empty sees the
    /// list as it stands at that moment.
    /// </summary>
    static cross.android.NotificationPlugin.Reminder[] Reminders => cross.android.NotificationPlugin.Scheduled.ToArray();

    /// <summary>A save left seconds ago, then the boot scene started on it.</summary>
    static SaveData.Data BootAway(int seconds, Action<SaveData.Data> set)
    {
        var save = NewSaveData();
        // logoutTime is in DateTime ticks, so the seconds are scaled by TicksPerSecond; 1500 s
        // puts the logout 15,000,000,000 ticks back.
        save.data.logoutTime = DateTime.Now.Ticks - seconds * TimeSpan.TicksPerSecond;
        save.data.loginTotal = 1;
        set(save.data);
        // Written to disk before the boot, so the booted SaveData reads this state instead of a
        // fresh one.
        save.Save();
        var main = BootScene.Build();
        // A zero-length frame lets the boot's catch-up for time away run without adding any
        // in-play time.
        Host.Frame(0f);
        return main.saveData.data;
    }

    [Fact]
    public void SavedOnPauseReadBackOnNextStart()
    {
        var save = BootScene.Build().saveData;
        Host.Frame(0f);
        save.data.stageStars.Add(3);
        save.data.dialogOkIdList.Add(7);
        save.data.addChanceTimer = 12.5f;
        save.stageStarsData.difficult.Add(2);
        Host.Pause(true);
        // Snapshot taken after the pause, to be compared as a whole with what the next start reads
        // back.
        var saved = JsonUtility.ToJson(save.data) + JsonUtility.ToJson(save.stageStarsData);

        Host.Reset();
        // Only the file written on pause can carry these values into this new SaveData.
        var again = NewSaveData();
        Assert.Equal(new[] { 3 }, again.data.stageStars);
        Assert.Equal(new[] { 7 }, again.data.dialogOkIdList);
        Assert.Equal(new[] { 2 }, again.stageStarsData.difficult);
        Assert.Equal((12.5f, 1), (again.data.addChanceTimer, again.data.loginTotal));
        Assert.Equal(saved, JsonUtility.ToJson(again.data) + JsonUtility.ToJson(again.stageStarsData));
    }

    [Fact]
    public void LivesRefillAwayAndInPlayUpToCap()
    {
        // Cap is chanceMax 5 + addChance 1. 1500 s away, 100 s left: 100-1500+3*600 = 400.
        var data = BootAway(1500, d => (d.chancePoint, d.addChance, d.addChanceTimer) = (1, 1, 100f));
        // Trace: the timer goes from 100 to 100 - 1500 = -1400, and three refills of 600 bring it
        // back to 400, so lives go from 1 to 4.
        Assert.Equal((4, 400f), (data.chancePoint, data.addChanceTimer));

        // 401 s passes the 400 s left, so one life is added and the timer restarts at 600.
        Host.Frame(401f);
        Assert.Equal((5, 600f), (data.chancePoint, data.addChanceTimer));
        Host.Frame(601f);
        // The sixth life reaches the cap.
        Assert.Equal((6, 600f), (data.chancePoint, data.addChanceTimer));
        data.addChanceTimer = 50f;
        // At the cap the timer is held at 600, even after it was set lower.
        Host.Frame(1f);
        Assert.Equal((6, 600f), (data.chancePoint, data.addChanceTimer));

        // Away on resume: one life to the cap, then the timer held full.
        (data.chancePoint, data.addChanceTimer) = (5, 50f);
        // 10000 s away would cover many refills, but only one more life fits under the cap.
        data.logoutTime = DateTime.Now.Ticks - 10000 * TimeSpan.TicksPerSecond;
        Host.Pause(false);
        Assert.Equal((6, 600f), (data.chancePoint, data.addChanceTimer));
    }

    [Fact]
    public void ReminderOnPauseBelowCapCancelledOnResume()
    {
        var data = BootScene.Build().saveData.data;
        Host.Frame(0f);
        (data.chancePoint, data.addChance, data.addChanceTimer) = (4, 2, 100f);
        Host.Pause(true);
        var reminder = Assert.Single(Reminders);
        // The cap is 5 + 2 = 7, so 4 lives need three more: 100 s, plus 2 * 600, gives 1300 s,
        // which the reminder holds as 1,300,000 ms. The text is Japanese while SimCountry is "jp".
        Assert.Equal((1300000L, "体力が全回復しました。"), (reminder.when, reminder.text));
        Host.Pause(false);
        Assert.Empty(Reminders);

        // A SimCountry other than "jp" gives the English text.
        cross.android.DevicePlugin.SimCountry = "us";
        Host.Pause(true);
        Assert.Equal("Life was all recovered.", Assert.Single(Reminders).text);
        Host.Pause(false);

        // With 7 lives the save is at the cap, so this pause schedules nothing.
        data.chancePoint = 7;
        Host.Pause(true);
        (data.chancePoint, data.notificationFlag) = (4, true);
        // With notificationFlag set, a pause below the cap also schedules nothing, so both pauses
        // leave the list empty.
        Host.Pause(true);
        Assert.Empty(Reminders);
    }

    [Fact]
    public void PlayLockCountsAwayThenInPlayUnlocksAndReports()
    {
        // 1000 s away from a 100 s lock: held at 1 s so the unlock comes in play.
        var data = BootAway(1000, d => d.playLockTimer = 100f);
        // 100 - 1000 would drop below zero, so the boot holds the lock at 1 s and the unlock
        // happens in play.
        Assert.Equal(1f, data.playLockTimer);
        Host.Frame(0.5f);
        Assert.Equal(35, data.playLockStage);
        Host.Frame(1f);
        // The unlock sets the timer to -1 and moves the lock stage from 35 to 60. The server then
        // gets an action with category "7" and state "0".
        Assert.Equal((-1f, 60), (data.playLockTimer, data.playLockStage));
        var report = Assert.Single(WaitFor("history/insertUserAction")).fields;
        Assert.Equal(("7", "0", "device-1"), (report["action_category"], report["action_state01"], report["device_id"]));

        data.playLockTimer = 2f;
        // A second unlock moves the lock stage from 60 to 110.
        Host.Frame(3f);
        Assert.Equal((-1f, 110), (data.playLockTimer, data.playLockStage));

        // 1800 s in the background come off the lock on resume.
        data.playLockTimer = 5000f;
        Host.Pause(true);
        // Moving logoutTime back while paused stands for 1800 s in the background: 5000 - 1800 =
        // 3200.
        data.logoutTime -= 1800 * TimeSpan.TicksPerSecond;
        Host.Pause(false);
        Assert.Equal(3200f, data.playLockTimer);
    }

    [Fact]
    public void DebugFlagsClearGrantShowAndSendNoStatus()
    {
        // An older save with diamonds and one cleared stage, written to disk so the clear can be
        // seen.
        var old = NewSaveData();
        old.data.diamondPoint = 9;
        old.data.stageStars.Add(3);
        old.Save();

        var root = new GameObject("Main");
        // Fields are set on an inactive root so the components start only after everything is
        // wired, as in a loaded scene.
        root.SetActive(false);
        var saveData = root.AddComponent<SaveData>();
        root.AddComponent<AudioSource>();
        var main = root.AddComponent<MainManager>();
        main.saveData = saveData;
        main.debugView = BootScene.Child(root.transform, "DebugView");
        main.debugView.SetActive(false);
        main.clearFlag = main.debugFlag = main.debugPrintFlag = true;
        root.SetActive(true);

        var data = saveData.data;
        // After the clear, the debug grants give 1000 lives, 5 hammers and 3 continues, and no
        // diamonds.
        Assert.Equal((0, 1000, 5, 3), (data.diamondPoint, data.chancePoint, data.hammerPoint, data.continuePoint));
        Assert.Equal(StageData.stageTotal, data.stageStars.Count);
        Assert.Equal(DifficultStageData.stageTotal, saveData.stageStarsData.difficult.Count);
        Assert.True(main.debugView.activeSelf);

        WaitFor("user/loadAdStatus");
        WaitFor("history/insertUserAction");
        // While the debug flags are set, no user status is sent.
        Assert.Empty(server.Requests("user/updateUserStatus"));

        // The cleared save was written before the grants.
        Host.Reset();
        var saved = NewSaveData().data;
        // The file holds the cleared save (0 diamonds, no stars, 5 lives), so the grants were
        // never written.
        Assert.Equal((0, 0, 5), (saved.diamondPoint, saved.stageStars.Count, saved.chancePoint));
    }
}
