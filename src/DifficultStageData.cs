/// <summary>
/// The Difficult stages: how many there are and which one is chosen.
/// </summary>
public static class DifficultStageData
{
    public static int stageTotal = 100;
    public static int stageNumber;
}
