/// <summary>
/// The Normal stages: how many there are and which one is chosen.
/// </summary>
public static class StageData
{
    public static int stageTotal = 250;
    public static int stageNumber;
}
