/*
 * Either start method resets the timer. Each frame, Update then moves the sprite's alpha towards
 * its end value over fadeTime and notifies Global.scene once at the end, so Global.scene must be
 * set before a fade finishes.
 */
using System;
using UnityEngine;

/// <summary>
/// Fades its sprite in or out over fadeTime, then tells the in-scene SceneManager.
/// </summary>
public class LoadManager : MonoBehaviour
{
    public UISprite fadeSprite;
    public float fadeTime = 0.5f;

    private float fadeTimer;
    private bool fadeOut;
    private bool fading;

    public void StartFadeOut()
    {
        fadeOut = true;
        fadeTimer = 0f;
        fading = true;
    }

    public void StartFadeIn()
    {
        fadeOut = false;
        fadeTimer = 0f;
        fading = true;
    }

    void Update()
    {
        if (!fading)
        {
            return;
        }

        fadeTimer += Time.deltaTime;
        // With fadeTime 0.5 and frames of 0.1 s, the rate goes 0.2, 0.4 and so on, up to 1.0 on
        // the fifth frame. Min clamps any overshoot, and a fadeTime of 0 gives infinity, which
        // clamps to 1 on the first frame.
        float rate = Math.Min(1f, fadeTimer / fadeTime);
        fadeSprite.alpha = fadeOut ? rate : 1f - rate;

        if (rate < 1f)
        {
            return;
        }

        // Cleared before the notification, so the scene is told only once per fade.
        fading = false;
        if (fadeOut)
        {
            Global.scene.FinishFadeOut();
        }
        else
        {
            Global.scene.FinishFadeIn();
        }
    }
}
