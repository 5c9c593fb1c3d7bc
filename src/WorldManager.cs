using System.Collections.Generic;

/// <summary>
/// The chosen mode and world of the stage map, and the stage counts and stars of each mode.
/// Difficult keeps its own stage number and stars; every other mode reads the Normal ones.
/// </summary>
public static class WorldManager
{
    public enum Mode
    {
        Normal = 0,
        Difficult,
        Saturday_Sunday,
        Monday,
        Tuesday,
        Wednesday,
        Thursday,
        Friday,
        Event1,
    }

    public static Mode worldMode = Mode.Normal;

    // The world of each mode, -1 until that mode's map picks one.
    private static readonly Dictionary<Mode, int> worldNumbers = new Dictionary<Mode, int>();

    public static int GetWorldNumber()
    {
        int number;
        return worldNumbers.TryGetValue(worldMode, out number) ? number : -1;
    }

    public static void SetWorldNumber(int number)
    {
        worldNumbers[worldMode] = number;
    }

    public static int GetStageNumber()
    {
        return worldMode == Mode.Difficult ? DifficultStageData.stageNumber : StageData.stageNumber;
    }

    public static void SetStageNumber(int number)
    {
        if (worldMode == Mode.Difficult)
        {
            DifficultStageData.stageNumber = number;
        }
        else
        {
            StageData.stageNumber = number;
        }
    }

    private static List<int> GetStageStars(Mode mode)
    {
        return mode == Mode.Difficult ? SaveData.instance.stageStarsData.difficult : SaveData.instance.data.stageStars;
    }

    private static int Sum(List<int> stars)
    {
        int total = 0;
        for (int i = 0; i < stars.Count; i++)
        {
            total += stars[i];
        }
        return total;
    }

    // Cleared stages of the mode.
    public static int GetStageStarsCount()
    {
        return GetStageStars(worldMode).Count;
    }

    // Stars of the mode.
    public static int getStageStarsNum()
    {
        return Sum(GetStageStars(worldMode));
    }

    // Stars of Normal and Difficult together.
    public static int getStageStarsNumAll()
    {
        return Sum(GetStageStars(Mode.Normal)) + Sum(GetStageStars(Mode.Difficult));
    }

    public static int GetStageTotal()
    {
        return worldMode == Mode.Difficult ? DifficultStageData.stageTotal : StageData.stageTotal;
    }

    // Named like the cloud sprites: "_2" for Difficult, "_3" for the other modes.
    public static string GetBackgroundSpriteName()
    {
        switch (worldMode)
        {
            case Mode.Normal:
                return "background";
            case Mode.Difficult:
                return "background_2";
            default:
                return "background_3";
        }
    }
}
