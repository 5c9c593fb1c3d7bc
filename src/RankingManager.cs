using UnityEngine;

public class RankingManager : MonoBehaviour
{
    // Set when the ranking is opened from the stage map.
    public static bool stageSelectToRankingFlag = false;
}
