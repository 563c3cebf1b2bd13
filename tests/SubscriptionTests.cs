/*
 * Tests the subscription flow by scripting clicks and waits through the SceneTest helpers LoggedIn
 * and Run, then checking the returned screen dump for panel headers ("== Panel…"), dialog markers
 * and field lines. They cover Luta being refused without a subscription, an unpaid purchase that
 * owns nothing, an approved store purchase, an Apple receipt path, a per-device ownership mark and
 * a currency balance that stops at zero.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class SubscriptionTests : SceneTest
{
    private static string Texto(string key)
    {
        // Only the first line of the localized text is kept, so assertions match the first line of
        // a multi-line message; text without a newline is returned whole.
        return LocalizationManager.GetText(key).Split('\n')[0];
    }

    private string DiasDoServidor()
    {
        // Clearing the local subscription means a matching "assinaturaAtual" line can only come
        // from the server's answer; the expected string joins the two labels with "premium" and
        // the day count 29.
        InAppManager.currentSubscription = ProductList.free;   // as after a restart: only the server knows it
        return Texto("MSG_ASSINATURA_ATUAL") + "premium" + Texto("MSG_DIAS_RESTANTES") + "29";
    }

    [Fact]
    public void LutaWithoutSubscriptionLeadsToThePlansAndAnUnpaidPurchaseOwnsNothing()
    {
        string screen = LoggedIn("click PanelMenuAction.onButtonLutaClicked");
        Assert.StartsWith("== PanelMenuAction", screen);
        Assert.Contains("message: " + Texto("MSG_COMPRA_NECESSARIA"), screen);

        // The wait gives the switch to PanelBuySubscription a frame to happen before the screen is
        // read.
        screen = Run("click MessageDialog.onButtonOkClicked", "wait 1");
        Assert.StartsWith("== PanelBuySubscription", screen);
        Assert.Contains("assinaturaAtual: " + Texto("MSG_ASSINATURA_NENHUMA"), screen);

        screen = Run("click PanelBuySubscription.onButtonPremiumClicked");
        Assert.Contains("message: " + Texto("MSG_COMPRA_NAO_CONCLUIDA"), screen);
        Assert.False(InAppManager.OwnProduct("premium"));
        Assert.Equal(ProductList.free, InAppManager.currentSubscription);

        // The refusal persists: after returning to the menu, Luta still asks for a purchase.
        screen = Run("click MessageDialog.onButtonOkClicked", "click PanelBuySubscription.onButtonBackClicked",
            "click PanelMenuAction.onButtonLutaClicked");
        Assert.StartsWith("== PanelMenuAction", screen);
        Assert.Contains("message: " + Texto("MSG_COMPRA_NECESSARIA"), screen);
    }

    [Fact]
    public void ApprovedPurchaseIsValidatedOwnedRecordedAndOpensLuta()
    {
        LoggedIn("click PanelMenuAction.onButtonBackClicked", "wait 1");
        StoreStandIn.ApproveNextPurchase();
        string screen = Run("click PanelBuySubscription.onButtonPremiumClicked", "wait 1");
        Assert.StartsWith("== PanelMenuAction", screen);
        Assert.DoesNotContain("-- MessageDialog", screen);
        Assert.True(InAppManager.OwnProduct("premium"));
        Assert.Equal(ProductList.premium, InAppManager.currentSubscription);

        screen = Run("click PanelMenuAction.onButtonLutaClicked");
        Assert.StartsWith("== PanelLutaIndividual", screen);
        Assert.DoesNotContain("-- MessageDialog", screen);

        // Computed before navigating, because it resets the local subscription and the panel
        // opened next must then show the server's data.
        string esperado = DiasDoServidor();
        screen = Run("click PanelLutaIndividual.onButtonBackClicked", "click PanelMenuAction.onButtonBackClicked", "wait 1");
        Assert.Contains("assinaturaAtual: " + esperado, screen);
    }

    [Fact]
    public void AppleReceiptIsPostedRecordedAndRaisesTheSubscription()
    {
        LoggedIn();
        // A Product can't be built outside the stand-in: take the one the store approved, before InAppManager sees it.
        Product comprado = null;
        IAPStoreManager.Instance.onPurchaseComplete = p => comprado = p;
        StoreStandIn.ApproveNextPurchase();
        InAppManager.StartPurchase("premium");

        // The receipt is posted directly with the captured Product, bypassing InAppManager's own
        // completion handling.
        InAppManager.SaveCurrentAppleSubscription(comprado);
        // Advances frames for one second so the post and the panel change can finish.
        FrameLoop.Run(1f);
        Assert.Equal(ProductList.premium, InAppManager.currentSubscription);
        Assert.True(InAppManager.OwnProduct("premium"));
        Assert.Equal("PanelMenuAction", PanelManager.lastPanelAccess);

        string esperado = DiasDoServidor();
        string screen = Run("click PanelMenuAction.onButtonBackClicked", "wait 1");
        Assert.Contains("assinaturaAtual: " + esperado, screen);
    }

    [Fact]
    public void OwnProductRefusesAMarkMadeOnAnotherDevice()
    {
        Run();
        string bundleId = InAppManager.GetProductBundleId("premium");
        // The mark is an SHA-1 of the bundle id, another device's identifier and the model, stored
        // in Base64 under the bundle id key; it must not count as owned here.
        byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(bundleId + "outro-aparelho" + SystemInfo.deviceModel));
        PlayerPrefs.SetString(bundleId, Convert.ToBase64String(hash));
        Assert.False(InAppManager.OwnProduct("premium"));
    }

    [Fact]
    public void BalanceIsCreditedAndDebitedNeverBelowZero()
    {
        InAppManager.CreditBalance("moedas", 5);
        InAppManager.DebitBalance("moedas", 2);
        Assert.Equal(3, InAppManager.GetCurrencyBalance("moedas"));
        // Debiting 9 from 3 leaves 0, not -6.
        InAppManager.DebitBalance("moedas", 9);
        Assert.Equal(0, InAppManager.GetCurrencyBalance("moedas"));
    }
}
