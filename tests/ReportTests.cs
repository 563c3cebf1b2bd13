/*
 * Checks the report built from a logged individual fight. The first test logs in, saves an athlete
 * and an event, and taps techniques at known timer values. It then generates the report and
 * compares it, line by line with spaces trimmed, against counts built by Contagem. The second test
 * checks that with no saved fight there is nothing to pick and no report.
 */
using System.Linq;
using Xunit;

public class ReportTests : SceneTest
{
    /// <summary>
    /// Builds one report count the way the report words it; Contagem(1, 0, 0) gives the points
    /// label then 1, the techniques label then 0 and the fouls label then 0, joined by commas.
    /// </summary>
    private static string Contagem(int pontos, int tecnicas, int faltas)
    {
        return LocalizationManager.GetText("MSG_PONTOS") + pontos + ", " + LocalizationManager.GetText("MSG_TECNICAS") + tecnicas + ", " + LocalizationManager.GetText("MSG_FALTAS") + faltas;
    }

    [Fact]
    public void ReportCountsTheLoggedTapsPerTechniqueAndPerInterval()
    {
        LoggedIn("click PanelMenuAction.onButtonCadAtletaClicked", "type PanelCadastroAtleta.nomeAtleta Ana",
            "click PanelCadastroAtleta.onButtonGravarAtletaClicked", "click MessageDialog.onButtonOkClicked", "click PanelCadastroAtleta.OnButtonBackClicked",
            "click PanelMenuAction.onButtonCadEventoClicked", "type PanelCadastroEvento.nomeEvento Copa", "type PanelCadastroEvento.anoEvento 2024",
            "click PanelCadastroEvento.onButtonGravarEventoClicked", "click MessageDialog.onButtonOkClicked", "click PanelCadastroEvento.OnButtonBackClicked",
            "click PanelMenuAction.onButtonIndividualClicked", "click PanelLutaIndividual.onLabelAtletaCliked 0", "select PanelLutaIndividual.nomeAtletaDd 0",
            "select PanelLutaIndividual.nomeEventoDd 0", "type PanelLutaIndividual.ifNomeOponente Bia", "click PanelLutaIndividual.onButtonGravarClicked",
            "click PanelLutaIndividual.onButtonIniciaPausaClicked", "wait 2");
        // At 01:58: APBD once (technique), BD twice (point), CAIR (foul); at 01:28, after a pause: YP once.
        string screen = Run("click PanelLutaIndividual.onButtonAtaqueClicked 1", "click PanelLutaIndividual.onButtonAtaqueClicked 0",
            "click PanelLutaIndividual.onButtonAtaqueClicked 0", "click PanelLutaIndividual.onButtonFaltaDClicked 0", "wait 30",
            "click PanelLutaIndividual.onButtonIniciaPausaClicked", "click PanelLutaIndividual.onButtonIniciaPausaClicked",
            "click PanelLutaIndividual.onButtonAtaqueClicked 2", "click PanelLutaIndividual.onButtonIniciaPausaClicked",
            "click PanelLutaIndividual.onButtonBackClicked", "click PanelMenuAction.onButtonReportClicked", "click PanelSelectReport.onButtonGerarClicked");
        string intervalo = LocalizationManager.GetText("MSG_INTERVALO");
        // The double BD tap is one point and no technique, and each interval is labelled by the
        // end of its 30 s: the taps at 01:58 count under 01:30, the YP at 01:28 under 01:00, and
        // intervals without taps are not listed.
        Assert.Contains("relatorio: BD: " + Contagem(1, 0, 0) + "\nAPBD: " + Contagem(0, 1, 0) + "\nYP: " + Contagem(0, 1, 0) + "\nCAIR: " + Contagem(0, 0, 1)
            + "\n" + intervalo + "01:30: " + Contagem(1, 1, 1) + "\n" + intervalo + "01:00: " + Contagem(0, 1, 0) + "\n\n",
            string.Join("\n", screen.Split('\n').Select(l => l.Trim())));
    }

    [Fact]
    public void WithoutASavedFightTheListIsEmptyAndGerarShowsNothing()
    {
        string screen = LoggedIn("click PanelMenuAction.onButtonReportClicked", "click PanelSelectReport.onButtonGerarClicked");
        Assert.Contains("competicaoDd: \n", screen);
        Assert.DoesNotContain("relatorio", screen);
    }
}
