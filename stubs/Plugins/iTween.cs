// Stand-in for the iTween animation plug-in: RotateTo (z) and ScaleTo move the transform over the
// frames, after a delay, and at the end send oncomplete to oncompletetarget. Easing is not drawn:
// every ease type moves in a straight line to the same end.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { easeOutBounce }

    public static Hashtable Hash(params object[] args)
    {
        var hash = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            hash[args[i]] = args[i + 1];
        }
        return hash;
    }

    public static void RotateTo(GameObject target, Hashtable args) { Add(target, args, true); }

    public static void ScaleTo(GameObject target, Hashtable args) { Add(target, args, false); }

    bool rotate;
    Vector3 from, to;
    float time, delay, elapsed;
    string oncomplete;
    GameObject oncompletetarget;

    static void Add(GameObject target, Hashtable args, bool rotate)
    {
        var tween = target.AddComponent<iTween>();
        tween.rotate = rotate;
        tween.from = rotate ? target.transform.localEulerAngles : target.transform.localScale;
        tween.to = new Vector3(Read(args, "x", tween.from.x), Read(args, "y", tween.from.y), Read(args, "z", tween.from.z));
        tween.time = Read(args, "time", 1f);
        tween.delay = Read(args, "delay", 0f);
        tween.oncomplete = args["oncomplete"] as string;
        tween.oncompletetarget = (args["oncompletetarget"] as GameObject) ?? target;
    }

    static float Read(Hashtable args, string key, float value)
    {
        return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : value;
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        if (elapsed < delay) return;
        float t = time <= 0 ? 1f : Math.Min(1f, (elapsed - delay) / time);
        Vector3 value = from + new Vector3(to.x - from.x, to.y - from.y, to.z - from.z) * t;
        if (rotate) transform.localEulerAngles = value; else transform.localScale = value;
        if (t < 1f) return;
        Destroy(this);
        if (oncomplete != null) oncompletetarget.SendMessage(oncomplete);
    }
}
