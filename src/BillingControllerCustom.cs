/*
 * Credits in-game items for a completed purchase and stores them. A click first passes the saved
 * user_id to BillingController.Initialize and then runs the base purchase flow; Success maps
 * billingProductId to a fixed grant and saves, while Failure and Finally change nothing.
 */
using Cross;
using Cross.Android;
 
public class BillingControllerCustom : BillingController
{
    public void OnClickExecuteOnCode ()
    {
        OnClickExecute ();
    }
    
    protected override void OnClickExecute ()
    {
        // Initialize runs on every click, so a user_id assigned since the last purchase is used.
        BillingController.Initialize (SaveData.instance.data.user_id);
        base.OnClickExecute ();
    }
    
    public override void Success (ObveZa.MonoBehaviour.WWW.Json.JsonOperation jo)
    {
        switch (billingProductId)
        {
        case BillingProductId.diamond1:
            SaveData.instance.data.diamondPoint += 1;
            break;
        case BillingProductId.diamond2:
            SaveData.instance.data.diamondPoint += 6;
            break;
        case BillingProductId.diamond3:
            SaveData.instance.data.diamondPoint += 12;
            break;
        case BillingProductId.diamond4:
            SaveData.instance.data.diamondPoint += 30;
            break;
        case BillingProductId.diamond5:
            SaveData.instance.data.diamondPoint += 60;
            break;
        case BillingProductId.diamond6:
            SaveData.instance.data.diamondPoint += 90;
            break;
        case BillingProductId.continueticket:
            SaveData.instance.data.continuePoint += 1;
            break;
        case BillingProductId.lifepoint:
            // Adds a full chanceMax on top of the current lives, so the total can pass the
            // regeneration cap; for example, 3 lives with chanceMax 5 gives 8.
            SaveData.instance.data.chancePoint += SaveData.instance.chanceMax;
            break;
        }
        // Runs for any product id, including one with no case, where it stores unchanged data.
        SaveData.instance.Save ();
    }
    
    public override void Failure (ObveZa.MonoBehaviour.WWW.Json.JsonOperation jo)
    {
    }
    
    public override void Finally (ObveZa.MonoBehaviour.WWW.Json.JsonOperation jo)
    {
    }
}
