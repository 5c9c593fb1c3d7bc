using System;
using UnityEngine;

/// <summary>
/// Scales its object up and down, like breathing, while enabled.
/// </summary>
public class BreathMove : MonoBehaviour
{
    public float period = 2f;
    public float amount = 0.05f;

    private Vector3 baseScale;
    private float timer;

    void Start()
    {
        baseScale = transform.localScale;
    }

    void Update()
    {
        timer += Time.deltaTime;
        transform.localScale = baseScale * (1f + amount * (float)Math.Sin(timer * 2 * Math.PI / period));
    }
}
