using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The stage's result: once the stage is cleared, resultFlag is set and the clear calls run.
/// </summary>
public class StageModeManager : MonoBehaviour
{
    public bool resultFlag;
    public List<CallMethod> clearCallMethodList = new List<CallMethod>();

    public void Clear()
    {
        if (resultFlag)
        {
            return;
        }

        resultFlag = true;
        for (int i = 0; i < clearCallMethodList.Count; i++)
        {
            clearCallMethodList[i].Call();
        }
    }
}
