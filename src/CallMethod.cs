using UnityEngine;

/// <summary>
/// A message to send later: method, with param, to target.
/// </summary>
public class CallMethod
{
    public GameObject target;
    public string method;
    public string param;

    public CallMethod(GameObject target, string method, string param)
    {
        this.target = target;
        this.method = method;
        this.param = param;
    }

    public void Call()
    {
        target.SendMessage(method, param);
    }
}
