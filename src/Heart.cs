using UnityEngine;

/// <summary>
/// The heart that beats when a life is spent.
/// </summary>
public class Heart : MonoBehaviour
{
    public float time = 0.5f;

    // When the animation ends, method is sent to target.
    public void PlayAnimation(GameObject target, string method)
    {
        iTween.ScaleTo(gameObject, iTween.Hash("x", 1.5f, "y", 1.5f, "z", 1f, "time", time, "oncomplete", method, "oncompletetarget", target, "easetype", iTween.EaseType.easeOutBounce));
    }
}
