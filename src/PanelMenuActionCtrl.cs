/*
 * Main action menu that loads the ChuteDescricao data on start and sends each button to a panel
 * through PanelManager. The individual, fight and referee buttons all open the same
 * PanelLutaIndividual panel after setting Constants.ORIGEM_PEDIDO to a different mode. The fight
 * button needs the premium product, and the referee and user buttons need the standard one, as
 * checked by VersionControler.permissionMsg.
 */
using valrarix.io.control;
using valrarix.io.model;
using valrarix.io.strings;
using UnityEngine;

/// <summary>
/// Aplica alterações para abertura de luta no individual, luta e arbitro
/// </summary>
public class PanelMenuActionCtrl : MonoBehaviour {

    void Start() {
        // Loads the technique table that PanelLutaIndividual reads for its button labels.
        ChuteDescricao.getChuteDescricao().load();
    }

    public void onButtonBackClicked() {
        PanelManager.showPanel("PanelBuySubscription");
    }

    public void onButtonCadAtletaClicked() {
        PanelManager.showPanel("PanelCadastroAtleta");
    }

    public void onButtonCadEventoClicked() {
        PanelManager.showPanel("PanelCadastroEvento");
    }

    public void onButtonIndividualClicked() {
        // The mode is set before the panel is shown; PanelLutaIndividual's OnEnable reads it to
        // pick its labels and code ranges.
        Constants.ORIGEM_PEDIDO = "PanelLutaIndividual";
        PanelManager.showPanel("PanelLutaIndividual");
    }

    public void onButtonLutaClicked() {
       
       if (VersionControler.permissionMsg(ProductList.premium)) {
            Constants.ORIGEM_PEDIDO = "PanelLuta";
            PanelManager.showPanel("PanelLutaIndividual");
        }
    }

    public void onButtonArbitroClicked() {
        
        if (VersionControler.permissionMsg(ProductList.standard)) {
            Constants.ORIGEM_PEDIDO = "PanelArbitro";
            PanelManager.showPanel("PanelLutaIndividual");
        }
    }

    public void onButtonUsuarioClicked() {
        if (VersionControler.permissionMsg(ProductList.standard)) {
            PanelManager.showPanel("PanelCadUsuario");
        }
    }

    public void onButtonConfiguracaoClicked() {
        PanelManager.showPanel("PanelConfiguracao");
    }

    public void onButtonReportClicked() {
        PanelManager.showPanel("PanelSelectReport");
    }
}
