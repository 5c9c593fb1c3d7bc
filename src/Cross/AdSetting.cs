/*
 * Numbers ad placements; None is -1 and the others run 1 to 15, so default(AdSetting), which is 0,
 * matches no named member.
 */
namespace Cross
{
    public enum AdSetting {
        None = -1,
        Mediation = 1,
        ExitDialog = 2,
        ResultIcon1 = 3,
        ResultIcon2 = 4,
        ResultIcon3 = 5,
        ResultInterstitical = 6,
        NoLifeIconLeft = 7,
        NoLifeIconCenter = 8,
        NoLifeIconRight = 9,
        NoLifeGameFeat = 10,
        TitleInterstitical = 11,
        TitleIcon1 = 12,
        TitleIcon2 = 13,
        TitleIcon3 = 14,
        ModeSelectMore = 15,
    }
}
