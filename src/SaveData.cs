using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's saved state. Awake loads it back from PlayerPrefs; Save writes it there.
/// </summary>
public class SaveData : MonoBehaviour
{
    private const string DataKey = "SaveData.data";
    private const string StageStarsDataKey = "SaveData.stageStarsData";

    public static SaveData instance { get; private set; }

    [Serializable] public class Data
    {
        public int user_id;
        public string deviceId = string.Empty;
        public string userName = string.Empty;
        public int diamondPoint;
        public int continuePoint;
        // A new save starts with chanceMax lives.
        public int chancePoint = 5;
        public int hammerPoint;
        public int rainbowPoint;
        public int slowPoint;
        public int bombPoint;
        public int crossPoint;
        public int addChance;
        public float addChanceTimer = 600f;
        public long logoutTime;
        public int playTime;
        public int loginTotal;
        public int endressScore;
        public bool muteFlag;
        // true turns the reminders off.
        public bool notificationFlag;
        // Stars per cleared stage, in stage order.
        public List<int> stageStars = new List<int>();
        // -1 means no lock countdown is running.
        public float playLockTimer = -1f;
        public int playLockStage = 35;
        // Ids of the information dialogs answered OK.
        public List<int> dialogOkIdList = new List<int>();
    }

    [Serializable] public class StageStarsData
    {
        public List<int> difficult = new List<int>();
    }

    public Data data;
    public StageStarsData stageStarsData;

    public int chanceMax = 5;
    public float addChanceTime = 600f;

    void Awake()
    {
        instance = this;

        string json = PlayerPrefs.GetString(DataKey, string.Empty);
        data = string.IsNullOrEmpty(json) ? new Data() : JsonUtility.FromJson<Data>(json);
        json = PlayerPrefs.GetString(StageStarsDataKey, string.Empty);
        stageStarsData = string.IsNullOrEmpty(json) ? new StageStarsData() : JsonUtility.FromJson<StageStarsData>(json);
    }

    public void Save()
    {
        PlayerPrefs.SetString(DataKey, JsonUtility.ToJson(data));
        PlayerPrefs.SetString(StageStarsDataKey, JsonUtility.ToJson(stageStarsData));
        PlayerPrefs.Save();
    }

    public bool GetDialogOkIdList(int id)
    {
        return data.dialogOkIdList.Contains(id);
    }

    public void SaveDialogOkIdList(int id, bool flag)
    {
        data.dialogOkIdList.Remove(id);
        if (flag)
        {
            data.dialogOkIdList.Add(id);
        }
    }
}
