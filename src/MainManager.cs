/*
 * Runs the game-wide session bookkeeping kept in SaveData.instance. Start plays music, replays
 * life regeneration and the stage play-lock countdown for the time since the saved logoutTime,
 * sends user status, loads ad and incentive data and counts the login; Update then advances life,
 * play time, the dialog timer and the lock timer every frame. Pausing stamps playTime and
 * logoutTime, sends login and status, and schedules a life-full notification; resuming rebuilds
 * the timers from logoutTime and cancels notifications. Server calls are JsonManager operations
 * whose success and failure callbacks clear the flags ApplicationQuit waits on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using ObveZa.MonoBehaviour.WWW.Json;
using Cross.Android;

public class MainManager : MonoBehaviour
{
	/// <summary>
	/// Filled by InitBGM from this object's AudioSource; it is static, so other code can reach it
	/// without going through instance.
	/// </summary>
	public static AudioSource bgm = null;

	/// <summary>
	/// Set only by InitInstance; OnDestroy leaves it untouched, so it keeps pointing at the first
	/// manager.
	/// </summary>
	public static MainManager instance { get; private set; }
	public AudioSource touchSound;
    public MessageWindow messageWindow;

	void Awake ()
	{
		// Runs before Start, so a duplicate manager is disabled and destroyed before any of its
		// Init steps can run; only the kept instance applies the debug flags.
		InitInstance ();
		if (instance == this) InitDebug ();
	}
	
	/// <summary>
	/// InitChancePoint and InitStagePlayLockTimer need the logoutTime left by the last session;
	/// nothing in this method changes it, because only SaveUserLogin writes it.
	/// </summary>
	void Start ()
	{
		InitBGM ();
        InitChancePoint ();
		InitPlayTime ();
        InitUserStatus ();
        InitAdvertisement ();

        // Asks the server for incentive display type 0; the reply is handled later in
        // LoadIncentiveFlagSuccess.
        OpenInformationDialog (0);

        // Fires only when loginTotal is exactly 0 at this point, i.e. on the first launch,
        // before InitUserLogin increments it.
        InitFirstLogin ();
        InitUserLogin ();

        InitStagePlayLockTimer();
	}
	
	void Update ()
	{
        UpdatePlayTime ();
        UpdateChancePoint ();
        UpdateInformationDialog ();

        UpdateStagePlayLockTimer ();
	}
	
	void LateUpdate ()
	{
		
	}
	
	void FixedUpdate ()
	{
		
	}
	
	void OnDestroy ()
	{
		
	}
	
	void OnEnable ()
	{
		
	}
	
	void OnDisable ()
	{
		
	}
	
    void OnApplicationPause (bool pause)
    {
        // SaveUserLogin writes logoutTime and saves before the requests go out, so the next
        // InitChancePoint measures the time away from this moment.
        if (pause)
        {
            SaveUserLogin ();
            SaveUserStatus ();
            SetNotification ();
        }
        else
        {
            // Resetting startTime makes the next SaveUserLogin count only the time since resuming;
            // without it the seconds already added at pause would be added again. Example: pausing
            // at 400 s with startTime 100 adds 300, then resuming at 500 and pausing at 600 adds
            // 100 rather than 500.
            startTime = (int)Time.realtimeSinceStartup;
            // Reloads playTimeTotal from the saved playTime, which now includes the earlier
            // segment.
            InitPlayTime ();
            InitChancePoint ();
            InitStagePlayLockTimer ();
            // Cancels what SetNotification scheduled at pause, since the player is back.
            InitNotification ();
        }
            
    }
    
	void OnApplicationFocus (bool focus)
	{
        
	}
    
	void OnApplicationQuit ()
	{
		
	}
    
	void InitInstance ()
	{
        // The early return keeps instance pointing at the manager that registered first.
        if (instance != null) {
            gameObject.SetActive (false);
            Destroy (gameObject);
			return;
		}
		instance = this;
	}

	void InitBGM ()
	{
		// Requires an AudioSource on the same object; bgm is assigned even when muteFlag skips
		// Play.
		bgm = gameObject.GetComponent<AudioSource> ();
		if (!SaveData.instance.data.muteFlag) {
			bgm.Play ();
		}
	}

    /// <summary>
    /// Saves and sends login and status, schedules the notification, then leaves the actual quit to
    /// Wait so the requests can finish first. With debugFlag on, SaveUserStatus does not set
    /// sendUserStatus, so only the login request is waited for.
    /// </summary>
    public void ApplicationQuit()
    {
        SaveUserLogin ();
        SaveUserStatus ();
        SetNotification ();

        StartCoroutine (Wait ());
    }
    
    public IEnumerator Wait()
    {
        // Polls once per frame; Quit is reached only after each in-flight request's success or
        // failure callback has cleared its flag.
        while (sendUserStatus || sendUserLogin)
        {
            yield return null;
        }
        Application.Quit ();
    }

    //----------------------------------------------------------------

    List<JsonOperation>     operationList               = new List<JsonOperation>();

    /// <summary>
    /// Queues operations so that one runs at a time: the head of operationList is the running one
    /// and stays listed until it ends. Missing callback lists are created, and JsonOperationFinish
    /// is appended to both, so success and failure alike advance the queue. Operations this class
    /// starts directly with Start bypass the queue.
    /// </summary>
    void AddJsonOperation (JsonOperation operation)
    {
        if (operation.success == null)
        {
            operation.success = new List<Action>();
        }
        if (operation.failure == null)
        {
            operation.failure = new List<Action>();
        }

        operation.success.Add (JsonOperationFinish);
        operation.failure.Add (JsonOperationFinish);

        operationList.Add (operation);

        // Only the first enqueue starts immediately; it stays listed until it finishes, so later
        // entries wait for JsonOperationFinish.
        if (operationList.Count == 1) 
        {
            operationList[0].Start ();
        }
    }

    void JsonOperationFinish ()
    {
        // Removes the head, which is the finished operation because only the head is ever started
        // here, then starts the next one in line.
        operationList.Remove (operationList [0]);
        if (operationList.Count > 0) 
        {
            operationList [0].Start ();
        }
    }
    //----------------------------------------------------------------



    //----------------------------------------------------------------

    private const long PlayNowTime = 259200000;     // 24 * 60 * 60 * 1000 * 3;
    private const long MorePlayNowTime = 604800000; // 24 * 60 * 60 * 1000 * 7;

    /// <summary>
    /// Seconds of play shown live: the saved playTime plus frame time since InitPlayTime. It is not
    /// written back; SaveUserLogin updates playTime from real time instead.
    /// </summary>
    public double playTimeTotal { get; private set; }

    /// <summary>
    /// Replays offline time: ticks divided by TimeSpan.TicksPerSecond give seconds. Example: 25
    /// minutes away with a 600 s refill and 100 s left grants 3 lives and leaves 300 s.
    /// </summary>
    void InitChancePoint ()
    {
        // logoutTime holds DateTime ticks from SaveUserLogin; dividing by TicksPerSecond truncates
        // to whole seconds. If logoutTime is still 0, the elapsed time is huge and the loop below
        // fills lives up to the cap.
        SaveData.instance.data.addChanceTimer -= (DateTime.Now.Ticks - SaveData.instance.data.logoutTime) / TimeSpan.TicksPerSecond;
        while (SaveData.instance.data.addChanceTimer < 0) 
        {
            // The cap is chanceMax plus the saved addChance bonus; each pass grants one life and
            // adds one interval back to the timer.
            if (SaveData.instance.data.chancePoint < SaveData.instance.chanceMax + SaveData.instance.data.addChance)
            {
                SaveData.instance.data.chancePoint++;
                SaveData.instance.data.addChanceTimer += SaveData.instance.addChanceTime;
            } 
            else
            {
                  // At the cap, leftover time is dropped and the timer starts a fresh full
                  // interval.
                  SaveData.instance.data.addChanceTimer = SaveData.instance.addChanceTime;
                break;	
            }
        }
    }

    /// <summary>
    /// Per-frame form of InitChancePoint: below the cap the timer counts down and, once negative,
    /// grants one life and restarts at a full interval, dropping the sub-frame overshoot. At or
    /// above the cap it is held at a full interval, so the first life after one is spent takes a
    /// whole interval.
    /// </summary>
    void UpdateChancePoint ()
    {
        if (SaveData.instance.data.chancePoint < SaveData.instance.chanceMax + SaveData.instance.data.addChance)
        {
            SaveData.instance.data.addChanceTimer -= Time.deltaTime;
            if (SaveData.instance.data.addChanceTimer < 0)
            {
                SaveData.instance.data.chancePoint++;
                SaveData.instance.data.addChanceTimer = SaveData.instance.addChanceTime;
            }
        } 
        else
        {
            SaveData.instance.data.addChanceTimer = SaveData.instance.addChanceTime;
        }
    }

    void InitPlayTime ()
    {
        // Replaces any live increments that were not saved with the stored total.
        playTimeTotal = SaveData.instance.data.playTime;
    }
    
    void UpdatePlayTime ()
    {
        playTimeTotal += Time.deltaTime;
    }

    //----------------------------------------------------------------

    [Serializable] public class UserStatus 
    {
        /// <summary>
        /// user_id and deviceId are the fields SaveUserStatusFinish reads from the updateUserStatus
        /// reply.
        /// </summary>
        public int user_id;
        public string deviceId;
        public string user_state01;
        public string user_state02;
        public string user_state03;
        public string user_state04;
        public string user_state05;
        
        public bool status;
        public bool eof;
    }

    /// <summary>
    /// True from sending until either callback runs; Wait reads it before quitting.
    /// </summary>
    bool sendUserStatus = false;
    JsonOperation userStatusOperation = null;
    UserStatus userStatus = null;
    
    public void InitUserStatus ()
    {
        SaveUserStatus ();
    }
    
    void SaveUserStatus ()
    {
        // Returns before creating a request, leaving sendUserStatus unchanged.
        if( debugFlag )return;

        // Each call replaces userStatusOperation, so SaveUserStatusFinish reads the reply of the
        // most recent request. The operation is started directly rather than through
        // AddJsonOperation, so it can run alongside other requests.
        userStatusOperation = JsonManager.Create (
            "https://server.example/dropfactoryweb/rest/user/updateUserStatus"
            , SaveUserStatusFinish
            , SaveUserStatusFailure
            , "device_id", Global.deviceId
            , "country_code", Global.country
            , "user_name", SaveData.instance.data.userName
            , "user_state01", SaveData.instance.data.stageStars.Count.ToString ()
            , "user_state02", SaveData.instance.data.playTime.ToString ()
            , "user_state03", SaveData.instance.data.endressScore.ToString ()
            , "user_state04", WorldManager.getStageStarsNumAll ().ToString ()
            , "app_ver", "2" 
            );
        userStatusOperation.Start ();
        sendUserStatus = true;
    }
    
    /// <summary>
    /// Adopts the server-issued user_id and deviceId only while no deviceId is saved yet; later
    /// replies never overwrite them. A null GetJson result leaves the data as it is.
    /// </summary>
    void SaveUserStatusFinish ()
    {
        if( String.IsNullOrEmpty(SaveData.instance.data.deviceId)
            && userStatusOperation.GetJson<UserStatus> () != null
          )
        {
            SaveData.instance.data.user_id = userStatusOperation.GetJson<UserStatus> ().user_id;
            SaveData.instance.data.deviceId = userStatusOperation.GetJson<UserStatus> ().deviceId;
            SaveData.instance.Save ();
        }
        sendUserStatus = false;
    }

    void SaveUserStatusFailure ()
    {
        sendUserStatus = false;
    }

    /// <summary>
    /// Null until loadAdStatus succeeds; a failed load leaves it at its previous value.
    /// </summary>
    public AdList adList = null;
	
    [Serializable] public class AdList 
    {
        [Serializable] public class Ad 
        {
            public int     id;
            public int     appearanceId;
            public int     percentage;
            public int     state01;
            public int     state02;
            public int     state03;
            public int     state04;
            public int     state05;
            public int     state06;
            public string  string01;
            public string  string02;
        }

        public Ad[] adList;
    }

    JsonOperation adStatusOperation;
    
    /// <summary>
    /// Called from Start only, so ad data is not refreshed on resume.
    /// </summary>
    void InitAdvertisement ()
    {
        adStatusOperation = JsonManager.Create (
            "https://server.example/dropfactoryweb/rest/user/loadAdStatus",
            LoadAdvertisementFlagSuccess,
            LoadAdvertisementFlagFailure,
            "device_id", Global.deviceId,
            "country_code", Global.country);
        adStatusOperation.Start ();
    }
    
    void LoadAdvertisementFlagSuccess ()
    {
        adList = adStatusOperation.GetJson<AdList> ();
    }
    
    /// <summary>
    /// Linear search by id; returns null when the list has not arrived or no entry matches.
    /// </summary>
    public AdList.Ad GetAdFlag (int id)
    {
        if (adList != null) 
        {
            for (int i = 0; i < adList.adList.Length; i++)
            {
                if (adList.adList [i].id == id) 
                {
                    return adList.adList [i];
                }
            }
        }
        return null;
    }
    
    /// <summary>
    /// Logs only; GetAdFlag keeps returning null if no earlier load succeeded.
    /// </summary>
    void LoadAdvertisementFlagFailure ()
    {
        Debug.Log ("LoadAdvertisementFlagFailure");
        adStatusOperation.DebugLog ();
    }

    //----------------------------------------------------------------

    private void AndroidBackButtonNeutral ()
    {
        // backButtonNeutralUrl is a public field, so its value comes from the inspector or from
        // other code.
        Application.OpenURL (backButtonNeutralUrl);
    }
    
    public string backButtonNeutralUrl;
    
    //----------------------------------------------------------------

    JsonOperation firstLoginOperation = null;
    
    /// <summary>
    /// Sent with no callbacks, so nothing waits on it and its result is not read.
    /// </summary>
    void InitFirstLogin ()
    {
        if (SaveData.instance.data.loginTotal == 0) 
        {
            firstLoginOperation = JsonManager.Create (
                "https://server.example/dropfactoryweb/rest/history/insertUserAction",
                "device_id", Global.deviceId,
                "action_category", "0");
            firstLoginOperation.Start ();
        }
    }

    //----------------------------------------------------------------

    public int startTime { get; private set; }
    JsonOperation userLoginOperation = null;
    /// <summary>
    /// Paired with sendUserStatus in Wait; set before the request starts and cleared by either
    /// callback.
    /// </summary>
    bool sendUserLogin = false;

    /// <summary>
    /// loginTotal is incremented only here and reaches storage with the next Save, such as the one
    /// in SaveUserLogin. startTime is the real-time clock in seconds, truncated to an int.
    /// </summary>
    void InitUserLogin ()
    {
        SaveData.instance.data.loginTotal++;
        startTime = (int)Time.realtimeSinceStartup;
    }
    
    void SaveUserLogin ()
    {
        sendUserLogin = true;
        // Session length in whole seconds. Example: startTime 120 and realtimeSinceStartup 420.7
        // add (int)420.7 - 120 = 300.
        SaveData.instance.data.playTime += (int)Time.realtimeSinceStartup - startTime;
        // Stamped before Save so InitChancePoint and InitStagePlayLockTimer can measure the time
        // away on the next start or resume.
        SaveData.instance.data.logoutTime = DateTime.Now.Ticks;
        SaveData.instance.Save ();
        // Sends the same session length that was just added to playTime.
        userLoginOperation = JsonManager.Create (
            "https://server.example/dropfactoryweb/rest/history/insertUserLogin",
            SaveUserLoginSuccess,
            SaveUserLoginFailure,
            "device_id", Global.deviceId,
            "total_playtime", ((int)Time.realtimeSinceStartup - startTime).ToString (),
            "app_ver", "2");
        userLoginOperation.Start ();
    }
    
    void SaveUserLoginSuccess ()
    {
        sendUserLogin = false;
    }
    
    void SaveUserLoginFailure ()
    {
        sendUserLogin = false;
    }

    //----------------------------------------------------------------

    [Serializable] public class IncentiveFlag 
    {
        /// <summary>
        /// Of these fields, the code reads id, activeFlg, intervalVolume, intervalType,
        /// isOneTimeOnly, incentiveType, incentiveVolume, the four texts and url.
        /// </summary>
        [Serializable] public class Attribute 
        {
            public int id;
            public int activeFlg;
            public string startDatetime;
            public string endDatetime;
            public int dispType;
            public int intervalType;
            public int intervalVolume;
            public int stateCode;
            public int isOneTimeOnly;
            public int incentiveType;
            public int incentiveVolume;
            public string title;
            public string message;
            public string textOk;
            public string textNg;
            public string imageName;
            public string url;
        }
        public Attribute[] incentive_list;
    }

    /// <summary>
    /// dispType indexes incentiveMessageEndFlags, so it must be 0 to 4. Each type is requested at
    /// most once per manager, and the flag is set before sending, so a failed request is not
    /// retried. If a second type is requested before the first reply arrives, it replaces
    /// incentiveFlagOperation, and the success callback then reads the later request.
    /// </summary>
    public void OpenInformationDialog (int dispType) 
    {
        Debug.Log ("OpenInformationDialog");

        if (incentiveMessageEndFlags [dispType]) 
        {
            return;
        }
        incentiveMessageEndFlags [dispType] = true;

        incentiveDispType = dispType;
        incentiveFlagOperation = JsonManager.Create (
            "https://server.example/dropfactoryweb/rest/user/loadIncentiveFlgResource",
            LoadIncentiveFlagSuccess,
            LoadIncentiveFlagFailure,
            "device_id", Global.deviceId,
            "country_code", Global.country.ToLower (),
            "disp_type", incentiveDispType.ToString ());
        incentiveFlagOperation.Start ();
    }
    
    void UpdateInformationDialog ()
    {
        // Delayed-open path: while dialogOpenTimer is positive, it counts down and opens the
        // dialog once when it reaches zero.
        if (dialogOpenTimer > 0) {
            dialogOpenTimer -= Time.deltaTime;
            if (dialogOpenTimer <= 0) {
                informationDialog.Open ();
            }
        }
    }
    
    void LoadIncentiveFlagSuccess ()
    {
        Debug.Log ("LoadIncentiveFlagSuccess");
        incentiveFlag = incentiveFlagOperation.GetJson<IncentiveFlag> ();

        if (incentiveFlag == null || incentiveFlag.incentive_list == null || incentiveFlag.incentive_list.Length <= 0) {
            return;
        }

        attributeIndex = -1;
        // Only the first entry with activeFlg 1 is considered; later active entries are ignored
        // even if this one is filtered out below.
        for (int i = 0; i < incentiveFlag.incentive_list.Length; i++) 
        {
            if (incentiveFlag.incentive_list [i].activeFlg == 1) 
            {
                attributeIndex = i;
                break;
            }
        }
        
        if (attributeIndex == -1) 
        {
            return;
        }
        
        var attribute = incentiveFlag.incentive_list [attributeIndex];

        // With intervalVolume 3 the dialog shows only on logins 3, 6, 9 and so on; a value of 0 or
        // less turns this filter off.
        if (attribute.intervalVolume > 0 && SaveData.instance.data.loginTotal % attribute.intervalVolume != 0) 
        {
            return;
        }

        // isOneTimeOnly -1 marks an entry that is never shown again once accepted;
        // InformationDialogPositive records the acceptance.
        if (attribute.isOneTimeOnly == -1 && SaveData.instance.GetDialogOkIdList (attribute.id)) 
        {
            return;
        }
        
        // intervalType is compared with the number of stage star entries, so a value of 10 hides
        // the dialog until at least 10 entries exist.
        if (attribute.intervalType > SaveData.instance.data.stageStars.Count)
        {
            return;
        }
        
        informationDialogTitle.text = attribute.title;
        informationDialog.text = attribute.message;
        informationDialogPositiveLabel.text = attribute.textOk;
        informationDialogNegativeLabel.text = attribute.textNg;

        informationDialog.Open ();
    }
    
    void LoadIncentiveFlagFailure ()
    {
        Debug.Log ("LoadIncentiveFlagFailure");
        incentiveFlagOperation.DebugLog ();
    }
    
    /// <summary>
    /// Acts on the entry that the last successful load chose through attributeIndex. A one-time
    /// entry is recorded first so it is filtered out next time; then incentiveVolume of the
    /// category is granted, with unknown categories granting nothing, and url is opened. This
    /// method does not call Save itself.
    /// </summary>
    void InformationDialogPositive ()
    {
        var attribute = incentiveFlag.incentive_list [attributeIndex];

        if (attribute.isOneTimeOnly == -1) 
        {
            SaveData.instance.SaveDialogOkIdList (attribute.id, true);
        }

        switch ((BuyDiamondWindow.Category)attribute.incentiveType) 
        {
        case BuyDiamondWindow.Category.ContinueTicket:
            SaveData.instance.data.continuePoint += attribute.incentiveVolume;
            break;
        case BuyDiamondWindow.Category.Hammer:
            SaveData.instance.data.hammerPoint += attribute.incentiveVolume;
            break;
        case BuyDiamondWindow.Category.LifeUp:
            SaveData.instance.data.chancePoint += attribute.incentiveVolume;
            break;
        case BuyDiamondWindow.Category.Rainbow:
            SaveData.instance.data.rainbowPoint += attribute.incentiveVolume;
            break;
        case BuyDiamondWindow.Category.LifeLimitPlus:
            SaveData.instance.data.addChance += attribute.incentiveVolume;
            break;
        case BuyDiamondWindow.Category.Slow:
            SaveData.instance.data.slowPoint += attribute.incentiveVolume;
            break;
        case BuyDiamondWindow.Category.Bomb:
            SaveData.instance.data.bombPoint += attribute.incentiveVolume;
            break;
        case BuyDiamondWindow.Category.Cross:
            SaveData.instance.data.crossPoint += attribute.incentiveVolume;
            break;
        case BuyDiamondWindow.Category.Diamond:
            SaveData.instance.data.diamondPoint += attribute.incentiveVolume;
            break;
        }
                
        Application.OpenURL (attribute.url);
    }
    
    void InformationDialogNeutral ()
    {
    }
    
    void InformationDialogNegative ()
    {
    }
    
    JsonOperation incentiveFlagOperation;
    IncentiveFlag incentiveFlag = null;
    
    int incentiveDispType = 0;
    
    float dialogOpenTimer = 0;
    /// <summary>
    /// Index into incentiveFlag.incentive_list; -1 when the last reply had no active entry.
    /// </summary>
    int attributeIndex = 0;

    public MessageWindow informationDialog;
    public UILabel informationDialogTitle;
    public UILabel informationDialogPositiveLabel;
    public UILabel informationDialogNegativeLabel;
    
    /// <summary>
    /// One flag per dispType; the flags are not saved, so each launch may request every type again.
    /// </summary>
    private bool[] incentiveMessageEndFlags = new bool[5];

    //----------------------------------------------------------------

    public bool debugFlag;
    public bool debugPrintFlag;
    public bool clearFlag;

    public SaveData saveData;

    public GameObject debugView;

    /// <summary>
    /// Called from Awake, so its changes are in place before the Init steps in Start read the data.
    /// clearFlag replaces saveData.data with a new Data and saves. debugFlag appends one star per
    /// stage, so existing entries stay and the count grows, then sets fixed item counts without
    /// saving.
    /// </summary>
    void InitDebug ()
    {
        if (clearFlag) {
            saveData.data = new SaveData.Data ();
            saveData.Save ();
        }
        
        if (debugFlag) {
            for (int s = 0; s < StageData.stageTotal; s++) {
                saveData.data.stageStars.Add (1);
            }
            for (int d = 0; d < DifficultStageData.stageTotal; d++) { 
                saveData.stageStarsData.difficult.Add (1);
            }

            saveData.data.chancePoint = 1000;
            saveData.data.hammerPoint = 5;
            saveData.data.continuePoint = 3;
        }
        
        if (debugPrintFlag) {
            if (!debugView.gameObject.activeSelf) {
                debugView.gameObject.SetActive (true);
            }
        }
    }
	
    /// <summary>
    /// Entries come in pairs per notification slot: the Japanese text at the even index and the
    /// text for other countries at the next odd index. With two entries, only slot 0 exists. when
    /// is 0 because SetNotification computes the delay for slot 0 at scheduling time.
    /// </summary>
    readonly Cross.Android.Notification.Parameter[] Parameters = new []
    {
        //[日本語]
        new Cross.Android.Notification.Parameter 
            (
               id:           0,
               ticker:       string.Format ("体力が全回復しました。"),
               title:        string.Format ("ドロップファクトリー"),
               text:         string.Format ("体力が全回復しました。"),
               when:         0
           ),
        //[全世界]
        new Cross.Android.Notification.Parameter 
            (
                id:           0,
                ticker:       string.Format ("Life was all recovered."),
                title:        string.Format ("Drop Factory"),
                text:         string.Format ("Life was all recovered."),
                when:         0
            ),
    };

	/// <summary>
	/// Schedules only when notificationFlag is false; slot 0 is further limited to lives below the
	/// cap.
	/// </summary>
	private void SetNotification ()
	{
        if (Parameters == null || Parameters.Length <= 0)
        {
            return;
        }

        // 0
        var parameter = Parameters[0];

        // Countries other than "JP" get the second text of the pair.
        if (Global.country != "JP" && Parameters.Length >= 1)
        {
            parameter = Parameters[1];
        }

        if (parameter != null
            && !SaveData.instance.data.notificationFlag
            && SaveData.instance.data.chancePoint < SaveData.instance.chanceMax + SaveData.instance.data.addChance)
		{
            // Delay in ms is whole intervals still missing plus the running timer. Example: cap 5,
            // 4 lives, addChance 2, 600 s interval, 100 s left: (5-4+2-1)*600+100 = 1300 s =
            // 1,300,000 ms.
            var when = 
                (long)((SaveData.instance.chanceMax - SaveData.instance.data.chancePoint + SaveData.instance.data.addChance - 1) * SaveData.instance.addChanceTime + SaveData.instance.data.addChanceTimer) * 1000L;

            Cross.Android.Notification.SetNotificationSchedule (parameter.id, parameter.ticker, parameter.title, parameter.text, when);
        }

        // Later slots, at indices 2 and 3 or 4 and 5, use their stored when and time as given;
        // with the current two entries the method returns here.
        if (Parameters.Length <= 2)
        {
            return;
        }
        
        // 1
        parameter = Parameters[2];
        
        if (Global.country != "JP" && Parameters.Length >= 3)
        {
            parameter = Parameters[3];
        }

        if (parameter != null && !SaveData.instance.data.notificationFlag)
        {
            Cross.Android.Notification.SetNotificationSchedule (parameter.id, parameter.ticker, parameter.title, parameter.text, parameter.when, parameter.time);
        }

        if (Parameters.Length <= 4)
        {
            return;
        }
        
        // 2
        parameter = Parameters[4];
        
        if (Global.country != "JP" && Parameters.Length >= 5)
        {
            parameter = Parameters[5];
        }
        
        if (parameter != null && !SaveData.instance.data.notificationFlag)
        {
            Cross.Android.Notification.SetNotificationSchedule (parameter.id, parameter.ticker, parameter.title, parameter.text, parameter.when, parameter.time);
        }
	}

    /// <summary>
    /// Removes shown notifications, then scheduled ones by ids 0 to Parameters.Length - 1, which
    /// covers id 0, the id every entry uses.
    /// </summary>
    private void InitNotification ()
    {
        Cross.Android.Notification.CancelNotificationAll ();

        for (int i = 0, n = Parameters.Length; i < n; ++i)
        {
            Cross.Android.Notification.CancelNotificationSchedule (i);
        }
    }

    private void OpenTwitter ()
    {
    }

    /// <summary>
    /// Only a running lock, with the timer above 0, is adjusted for the time away. If it would have
    /// expired while away, it is set to 1 instead of being skipped, so UpdateStagePlayLockTimer
    /// still runs the expiry steps within about a second.
    /// </summary>
    void InitStagePlayLockTimer ()
    {
        if (SaveData.instance.data.playLockTimer > 0) 
        {
            SaveData.instance.data.playLockTimer -= (DateTime.Now.Ticks - SaveData.instance.data.logoutTime) / TimeSpan.TicksPerSecond;
            if (SaveData.instance.data.playLockTimer <= 0) 
            {
                SaveData.instance.data.playLockTimer = 1;
            }
        }
    }
    
    void UpdateStagePlayLockTimer ()
    {
        if (SaveData.instance.data.playLockTimer > 0) 
        {
            SaveData.instance.data.playLockTimer -= Time.deltaTime;

            if (SaveData.instance.data.playLockTimer <= 0) 
            {
                // -1 marks the lock as finished so the expiry steps run only once.
                SaveData.instance.data.playLockTimer = -1;

                // Stage 35 moves to 60; any other stage moves up by 50, so 60 becomes 110.
                if (SaveData.instance.data.playLockStage == 35)
                {
                    SaveData.instance.data.playLockStage = 60;
                } 
                else
                {
                    SaveData.instance.data.playLockStage += 50;
                }

                // Reports the unlock with action_category 7 and the star count unless
                // sendTimePlayUnlockFlag is set; no callbacks are attached. The new values are not
                // saved here.
                if (!MainManager.sendTimePlayUnlockFlag) 
                {
                    var operation = JsonManager.Create (
                            "https://server.example/dropfactoryweb/rest/history/insertUserAction"
                            , "device_id", Global.deviceId
                            , "action_state01", "" + SaveData.instance.data.stageStars.Count
                            , "action_category", "7"
                            , "app_ver", "2" 
                        );
                    operation.Start ();
                }
            }
        }
    }
    
    /// <summary>
    /// Static, so it persists across scene loads and is shared by every instance; when true, it
    /// suppresses the unlock report.
    /// </summary>
    public static bool sendTimePlayUnlockFlag = false;
}
