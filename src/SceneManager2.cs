/*
 * Loads scenes by name behind a fading overlay and persists across loads. Update runs whichever
 * step updateFunc holds: the fade-in, the fade-out or the empty UpdateDummy. Load starts
 * LoadCoroutine and the fade-out together; the coroutine holds the loaded scene back until the
 * fade-out sets sceneChangeTiming, then activates it and switches to the fade-in.
 */
using UnityEngine;
using System.Collections;
using ObveZa.MonoBehaviour.WWW.Json;
using System;

public class SceneManager2 : MonoBehaviour
{
    public static SceneManager2 instance { get; private set; }

    public UIPanel          fadeSprite              = null;
    public float            fadeTime                = 0f;

    private float           fadeTimer               = 0f;

    private Action          updateFunc              = null;

    private AsyncOperation  asyncOperation          = null;
    
    private string          nextSceneName           = null;
    
    //シーン遷移OKを知らせるトリガー
    private bool            sceneChangeTiming       = false;

    private void Awake ()
    {
        if (instance != null)
        {
            // Destroy(this) removes only the duplicate component; its GameObject stays.
            Destroy(this);
            return;
        }

        instance = this;

        DontDestroyOnLoad (gameObject);
        
        updateFunc  = UpdateFadein;
        // Starting at fadeTime gives alpha 1, so every scene begins fully covered and fades in.
        fadeTimer   = fadeTime;

        if (!fadeSprite)
        {
            Debug.LogError ("fadeSprite");
        }
    }

    private void Start ()
    {
    }

    private void Update ()
    {
        updateFunc ();
    }
    
    private void UpdateDummy ()
    {
    }

    private void UpdateFadeout()
    {
        fadeTimer   += Time.deltaTime;
        // Alpha is fadeTimer / fadeTime; with fadeTime 0.5, a point 0.25 s into the fade-out gives
        // 0.5.
        fadeSprite.alpha    = fadeTimer / fadeTime;

        if (fadeTimer < fadeTime)
        {
            return;
        }

        fadeTimer   = fadeTime;
        updateFunc  = UpdateDummy;
        
        sceneChangeTiming = true;
    }

    private void UpdateFadein()
    {
        fadeTimer   -= Time.deltaTime;
        fadeSprite.alpha    = fadeTimer / fadeTime;
        
        if (fadeTimer > 0f)
        {
            return;
        }
        
        fadeTimer   = 0f;
        updateFunc  = UpdateDummy;
    }

    /// <summary>
    /// Requests made while a load is pending are ignored. timeScale is reset because both fades
    /// step with Time.deltaTime and would stall while it is 0.
    /// </summary>
    public void Load (string sceneName)
    {
        if (!string.IsNullOrEmpty (nextSceneName))
        {
            return;
        }

        //ポーズ解除
        Time.timeScale = 1;
        
        nextSceneName = sceneName;

        StartCoroutine (LoadCoroutine());

        updateFunc = UpdateFadeout;
    }

    public IEnumerator LoadCoroutine ()
    {
        asyncOperation   = Application.LoadLevelAsync (nextSceneName);
        // Holding activation keeps the current scene on screen under the fade until the overlay is
        // opaque.
        asyncOperation.allowSceneActivation = false;
        
        //フェードアウト終了待ち
        while (!sceneChangeTiming)
        {
            yield return null;
        }

        sceneChangeTiming = false;

        asyncOperation.allowSceneActivation = true;

        while (!asyncOperation.isDone)
        {
            yield return null;
        }
        
        // Clearing the name lets the next Load through.
        nextSceneName       = null;

        updateFunc          = UpdateFadein;
    }
}
