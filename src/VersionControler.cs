using System;

/// <summary>
/// Purchase check: what is open without a subscription and what each subscription level unlocks.
/// </summary>
public static class VersionControler
{
    private const int LIMITE_CADASTRO_GRATIS = 3;

    /// <summary>
    /// True when a subscription at that level or above is held; else shows the purchase message.
    /// </summary>
    public static bool permissionMsg(ProductList produto)
    {
        if (possuiAssinatura(produto))
        {
            return true;
        }
        messageCompra();
        return false;
    }

    public static int totalCadastroAtleta()
    {
        return possuiAssinatura(ProductList.standard) ? int.MaxValue : LIMITE_CADASTRO_GRATIS;
    }

    public static int totalCadastroEventos()
    {
        return possuiAssinatura(ProductList.standard) ? int.MaxValue : LIMITE_CADASTRO_GRATIS;
    }

    public static void messageCompra()
    {
        MessageDialogCreator.ShowMessageDialog(PlatformConfig.applicationName, LocalizationManager.GetText("MSG_COMPRA_NECESSARIA"), LocalizationManager.GetText("MSG_OK"), LocalizationManager.GetText("MSG_CANCEL"), abrirAssinatura);
    }

    private static void abrirAssinatura(object data)
    {
        PanelManager.showPanel("PanelBuySubscription");
    }

    private static bool possuiAssinatura(ProductList produto)
    {
        if (InAppManager.currentSubscription >= produto)
        {
            return true;
        }
        foreach (ProductList item in Enum.GetValues(typeof(ProductList)))
        {
            if (item >= produto && InAppManager.OwnProduct(item.ToString()))
            {
                return true;
            }
        }
        return false;
    }
}
