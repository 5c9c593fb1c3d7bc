/*
 * Buys products by sending a BillingControllerCustom subclass the click message, then checks the
 * purchase posted to the server, the diamonds granted and whether they were saved. The probe
 * records when Finally runs, so a test can wait for a purchase that ends without a grant.
 */
using Cross.Android;
using ObveZa.MonoBehaviour.WWW.Json;
using UnityEngine;
using Xunit;

public class BillingTests : GameTest
{
    class Probe : BillingControllerCustom
    {
        public bool done;
        public override void Finally(JsonOperation jo) { done = true; }
    }

    static Probe Buy(BillingProductId product)
    {
        var billing = new GameObject("Billing").AddComponent<Probe>();
        billing.billingProductId = product;
        billing.SendMessage("OnClick");
        return billing;
    }

    [Fact]
    public void PaidOrderIsPostedThenGrantedAndSaved()
    {
        var save = NewSaveData();
        save.data.user_id = 7;
        // The plugin reports the order as paid at a price of 120, which the post's price field
        // echoes back.
        cross.android.BillingPlugin.SetPaid(true, "120");
        Buy(BillingProductId.diamond5);
        var post = WaitFor("history/insertUserPurchase")[0].fields;
        Assert.Equal("diamond5", post["productId"]);
        Assert.Equal("7", post["userId"]);
        Assert.Equal("120", post["price"]);
        Assert.Equal("device-1", post["deviceId"]);
        Assert.StartsWith("ORDER.", post["orderId"]);
        Assert.True(Host.RunUntil(() => save.data.diamondPoint == 60));
        // A fresh save after the reset still holds 60, so the grant was written out and not only
        // held in memory.
        Host.Reset();
        Assert.Equal(60, NewSaveData().data.diamondPoint);
    }

    [Fact]
    public void UnpaidOrUnpostedOrderGrantsNothing()
    {
        var save = NewSaveData();
        // Nothing is marked paid yet, so the purchase finishes at once and posts nothing.
        var billing = Buy(BillingProductId.diamond3);
        Assert.True(billing.done);
        Assert.Empty(server.Requests("history/insertUserPurchase"));
        cross.android.BillingPlugin.SetPaid(true, "120");
        // Paid now, but with the server gone the post fails, and the second attempt still grants
        // no diamonds.
        server.Dispose();
        billing.done = false;
        billing.OnClickExecuteOnCode();
        Assert.True(Host.RunUntil(() => billing.done));
        Assert.Equal(0, save.data.diamondPoint);
    }
}
