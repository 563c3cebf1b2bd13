/*
 * Subscription panel: each time it is shown, it clears the status line, listens for failed
 * purchases and asks InAppManager to validate the current subscription. The validation callback
 * writes the status with the days left. Its buttons start a standard or premium purchase, restore
 * purchases, or return to the menu.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

/// <summary>
/// Shows the server's validation of the current subscription, and buys or restores one.
/// </summary>
public class PanelBuySubscriptionCtrl : MonoBehaviour {

	public Text assinaturaAtual;

	void OnEnable()
	{
		assinaturaAtual.text = string.Empty;
		// OnDisable removes the handler added here, so showing the panel again never adds a second
		// one, and a hidden panel shows no failure dialog.
		IAPStoreManager.Instance.onPurchaseFailed += onCompraFalhou;
		InAppManager.ValidateCurrentSubscription(onValidacaoConcluida);
	}

	void OnDisable()
	{
		IAPStoreManager.Instance.onPurchaseFailed -= onCompraFalhou;
	}

	private void onValidacaoConcluida(bool valida, int diasRestantes)
	{
		if(valida)
		{
			assinaturaAtual.text = LocalizationManager.GetText("MSG_ASSINATURA_ATUAL") + InAppManager.currentSubscription + LocalizationManager.GetText("MSG_DIAS_RESTANTES") + diasRestantes;
		}else{
			assinaturaAtual.text = LocalizationManager.GetText("MSG_ASSINATURA_NENHUMA");
		}
	}

	// A duplicate transaction is taken by InAppManager as a purchase already made.
	private void onCompraFalhou(Product product, PurchaseFailureReason reason)
	{
		if(reason != PurchaseFailureReason.DuplicateTransaction)
		{
			MessageDialogCreator.ShowMessageDialog(PlatformConfig.applicationName, LocalizationManager.GetText("MSG_COMPRA_NAO_CONCLUIDA"), LocalizationManager.GetText("MSG_OK"));
		}
	}

	public void onButtonStandardClicked()
	{
		InAppManager.StartPurchase(ProductList.standard.ToString());
	}

	public void onButtonPremiumClicked()
	{
		InAppManager.StartPurchase(ProductList.premium.ToString());
	}

	public void onButtonRestoreClicked()
	{
		InAppManager.RestoreAllPurchases();
	}

	public void onButtonBackClicked()
	{
		PanelManager.showPanel("PanelMenuAction");
	}
}
