using UnityEngine;

/// <summary>
/// The shop's window; its categories name what can be bought or granted.
/// </summary>
public class BuyDiamondWindow : MonoBehaviour
{
    public enum Category
    {
        ContinueTicket,
        Hammer,
        LifeUp,
        Rainbow,
        LifeLimitPlus,
        Slow,
        Bomb,
        Cross,
        Diamond,
    }
}
