using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class StartTests : SceneTest
{
    private static string T(string key)
    {
        return LocalizationManager.GetText(key);
    }

    /// <summary>
    /// Saves athlete Ana and event Open 2024, dismissing each confirmation, and returns to the
    /// menu.
    /// </summary>
    private string SaveAthleteAndEvent()
    {
        return Run("click PanelMenuAction.onButtonCadAtletaClicked", "type PanelCadastroAtleta.nomeAtleta Ana", "click PanelCadastroAtleta.onButtonGravarAtletaClicked",
            "click MessageDialog.onButtonOkClicked", "click PanelCadastroAtleta.OnButtonBackClicked",
            "click PanelMenuAction.onButtonCadEventoClicked", "type PanelCadastroEvento.nomeEvento Open", "type PanelCadastroEvento.anoEvento 2024",
            "click PanelCadastroEvento.onButtonGravarEventoClicked", "click MessageDialog.onButtonOkClicked", "click PanelCadastroEvento.OnButtonBackClicked");
    }

    /// <summary>
    /// Picks the first athlete, names the opponent Bia and sets weight 58, which the saved fight
    /// keeps as peso.
    /// </summary>
    private string ChooseAthlete()
    {
        return Run("click PanelLutaIndividual.onLabelAtletaCliked 0", "type PanelLutaIndividual.ifNomeOponente Bia",
            "type PanelLutaIndividual.ifPesoAtleta 58", "click PanelLutaIndividual.onButtonGravarClicked");
    }

    [Fact]
    public void StartShowsLoginLoadsLanguageAndOpensTheServerSession()
    {
        string screen = Run();
        Assert.StartsWith("== PanelLogin", screen);
        Assert.Equal("Start", T("INICIA_BUTTON"));
        Assert.NotEmpty(RallaZaAPI.sessionId);
        string answer = null;
        RallaZaAPI.GetAPI().Get("?ACTION=GET_VALIDATE_SUBSCRIPTION&SESSION_ID=" + RallaZaAPI.sessionId + "&USER_ID=u&LANGUAGE_ID=English&SCOUT_VERSION=1", r => answer = r);
        // The answer arrives through frames, so 0.1 s of frames runs before it is read; a user
        // with no subscription gets FAIL.
        FrameLoop.Run(0.1f);
        Assert.Equal("STATUS=FAIL&MESSAGE=NO_SUBSCRIPTION", answer.Trim());
    }

    [Fact]
    public void LoginStoresTheLoginButNotThePasswordAndOpensTheMenu()
    {
        string screen = LoggedIn();
        Assert.StartsWith("== PanelMenuAction", screen);
        // The password stays in memory, but reloading shows only the login was saved.
        Assert.Equal("123", UserInfo.getUserInfo().password);
        UserInfo.getUserInfo().load();
        Assert.Equal("ana", UserInfo.getUserInfo().login);
        Assert.Equal(string.Empty, UserInfo.getUserInfo().password);
    }

    [Fact]
    public void MenuOpensItsPanelsAndGuardsThePaidOnes()
    {
        LoggedIn();
        Assert.StartsWith("== PanelConfiguracao", Run("click PanelMenuAction.onButtonConfiguracaoClicked"));
        Run("click PanelConfiguracao.onButtonBackClicked");
        // On the free plan each paid button keeps the menu and shows the purchase message, whose
        // first line is matched; Cancel closes it, while OK opens the subscription panel.
        foreach (string paid in new[] { "onButtonLutaClicked", "onButtonArbitroClicked", "onButtonUsuarioClicked" })
        {
            string screen = Run("click PanelMenuAction." + paid);
            Assert.StartsWith("== PanelMenuAction", screen);
            Assert.Contains(T("MSG_COMPRA_NECESSARIA").Split('\n')[0], screen);
            Run("click MessageDialog.onButtonCancelClicked");
        }
        Run("click PanelMenuAction.onButtonUsuarioClicked");
        Assert.StartsWith("== PanelBuySubscription", Run("click MessageDialog.onButtonOkClicked"));
    }

    [Fact]
    public void AthletesAreSavedBrowsedAndDeletedWithTheirFights()
    {
        LoggedIn("click PanelMenuAction.onButtonCadAtletaClicked", "click PanelCadastroAtleta.onButtonNextAtleta", "click PanelCadastroAtleta.onButtonPreviusAtleta");
        // Each athlete's weight is typed as 57,x, which is stored as 0, as the check on Bia shows.
        foreach (string name in new[] { "Ana", "Bia" })
            Run("type PanelCadastroAtleta.nomeAtleta " + name, "type PanelCadastroAtleta.dtNascto 01022000", "type PanelCadastroAtleta.peso 57,x",
                "click PanelCadastroAtleta.onButtonGravarAtletaClicked", "click MessageDialog.onButtonOkClicked");
        // The field still holds Bia, so saving again is refused as a duplicate.
        Assert.Contains(T("MSG_ATLETA_JA_CADASTRADO"), Run("click PanelCadastroAtleta.onButtonGravarAtletaClicked"));
        Run("click MessageDialog.onButtonOkClicked");
        Assert.Equal(0, UserInfo.getUserInfo().atletas[1].peso);

        Assert.Contains("nomeAtleta: [Bia]", Run("click PanelCadastroAtleta.onButtonNextAtleta"));
        string screen = Run("click PanelCadastroAtleta.onButtonPreviusAtleta");
        Assert.Contains("nomeAtleta: [Ana]", screen);
        // The date typed as digits is shown through the date mask.
        Assert.Contains("dtNascto: [01/02/2000]", screen);

        // Two fights and a photo for each athlete id are seeded, so deleting the shown athlete,
        // Ana, shows they go with her: her fights and PHOTO_0 are gone and Bia stays.
        UserInfo.getUserInfo().competicao.Add(new CompeticaoInfo { nome = "Ana" });
        UserInfo.getUserInfo().competicao.Add(new CompeticaoInfo { nome = "Ana" });
        string photo = Convert.ToBase64String(File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "data", "face.jpg")));
        PlayerPrefs.SetString("PHOTO_0", photo);
        PlayerPrefs.SetString("PHOTO_1", photo);
        Run("click PanelCadastroAtleta.onButtonDeletarAtletaClicked");
        Assert.Contains(T("MSG_APAGAR_ATLETAS_SUCESSO"), Run("click MessageDialog.onButtonOkClicked"));
        Assert.Equal(new[] { "Bia" }, UserInfo.getUserInfo().getListNomeAtleta());
        Assert.Empty(UserInfo.getUserInfo().competicao);
        Assert.Empty(PlayerPrefs.GetString("PHOTO_0"));

        Run("click MessageDialog.onButtonOkClicked", "type PanelCadastroAtleta.nomeAtleta Caio", "click PanelCadastroAtleta.onButtonGravarAtletaClicked");
        screen = Run("click MessageDialog.onButtonOkClicked", "click PanelCadastroAtleta.onButtonNextAtleta");
        Assert.Contains("nomeAtleta: [Caio]", screen);
        Assert.Contains("fotoAtleta: photo 128x128\n", screen);
        // With Bia, Caio and Duda saved, a fourth athlete on the free plan gets the purchase
        // message and the count stays at three.
        Run("type PanelCadastroAtleta.nomeAtleta Duda", "click PanelCadastroAtleta.onButtonGravarAtletaClicked",
            "click MessageDialog.onButtonOkClicked");
        Assert.Contains(T("MSG_COMPRA_NECESSARIA").Split('\n')[0], Run("type PanelCadastroAtleta.nomeAtleta Eva", "click PanelCadastroAtleta.onButtonGravarAtletaClicked"));
        Assert.Equal(3, UserInfo.getUserInfo().atletas.Count);
    }

    [Fact]
    public void EventsAreSavedBrowsedAndDeletedWithTheirFights()
    {
        LoggedIn("click PanelMenuAction.onButtonCadEventoClicked", "click PanelCadastroEvento.onButtonNextEvent", "click PanelCadastroEvento.onButtonPreviusEvent");
        // A year typed as 20x4 is stored as 0.
        foreach (string name in new[] { "Open", "Copa" })
            Run("type PanelCadastroEvento.nomeEvento " + name, "type PanelCadastroEvento.anoEvento 20x4", "click PanelCadastroEvento.onButtonGravarEventoClicked",
                "click MessageDialog.onButtonOkClicked");
        Assert.Contains(T("MSG_EVENTO_JA_CADASTRADO"), Run("click PanelCadastroEvento.onButtonGravarEventoClicked"));
        Assert.Equal(0, UserInfo.getUserInfo().eventos[0].ano);
        Assert.Contains("nomeEvento: [Copa]", Run("click MessageDialog.onButtonOkClicked", "click PanelCadastroEvento.onButtonNextEvent"));
        Run("click PanelCadastroEvento.OnButtonBackClicked");

        // Reopening the panel starts at the first event again.
        Assert.Contains("nomeEvento: [Open]", Run("click PanelMenuAction.onButtonCadEventoClicked"));
        Assert.Contains("nomeEvento: [Copa]", Run("click PanelCadastroEvento.onButtonNextEvent"));
        // Deleting Copa takes every fight with that event name, whichever athlete fought it.
        UserInfo.getUserInfo().competicao.Add(new CompeticaoInfo { nome = "Ana", nomeEvento = "Copa" });
        UserInfo.getUserInfo().competicao.Add(new CompeticaoInfo { nome = "Bia", nomeEvento = "Copa" });
        Run("click PanelCadastroEvento.onButtonDeletarEventoClicked");
        Assert.Contains(T("MSG_APAGAR_EVENTOS_SUCESSO"), Run("click MessageDialog.onButtonOkClicked"));
        Assert.Equal(new[] { "Open" }, UserInfo.getUserInfo().getListNomeEvento());
        Assert.Empty(UserInfo.getUserInfo().competicao);
    }

    private void BuyPremium()
    {
        StoreStandIn.ApproveNextPurchase();
        Run("click PanelMenuAction.onButtonBackClicked", "click PanelBuySubscription.onButtonPremiumClicked");
    }

    [Fact]
    public void UserProfileIsSavedAndRegisteredOnTheServer()
    {
        LoggedIn();
        BuyPremium();
        Run("click PanelMenuAction.onButtonUsuarioClicked", "type PanelCadUsuario.nome Ana Souza", "type PanelCadUsuario.eMail ana@example.com",
            "type PanelCadUsuario.celular 11987654321");
        Assert.Contains("celular: [(11)98765-4321]", Run());
        Assert.Contains(T("MSG_USUARIO_CADASTRADO"), Run("click PanelCadUsuario.onButtonGravarClicked"));
        var user = server.Users[SystemInfo.deviceUniqueIdentifier];
        Assert.Equal("Ana Souza", user["USER_NOME"]);
        Assert.Equal(PlatformConfig.applicationVersion, user["SCOUT_VERSION"]);
        Assert.Contains("nome: [Ana Souza]", Run("click MessageDialog.onButtonOkClicked", "click PanelCadUsuario.OnButtonBackClicked", "click PanelMenuAction.onButtonUsuarioClicked"));

        // With the server gone, saving reports failure and leaves no loading overlay behind.
        server.Dispose();
        string screen = Run("click PanelCadUsuario.onButtonGravarClicked");
        Assert.Contains(T("MSG_USUARIO_NAO_CADASTRADO"), screen);
        Assert.DoesNotContain("-- PanelLoading", screen);
    }

    [Fact]
    public void TechniqueSettingsAreSavedClearedAndReset()
    {
        LoggedIn("click PanelMenuAction.onButtonConfiguracaoClicked");
        Assert.Contains("tecnica[0]: [BD]", Run());
        // The next page starts at slot 12, the first counter slot, whose default is C-BD.
        Assert.Contains("tecnica[12]: [C-BD]", Run("click PanelConfiguracao.onButtonProximoClicked"));
        Run("type PanelConfiguracao.tecnica[12] XX", "click PanelConfiguracao.onButtonGravarClicked");
        Assert.Contains(T("MSG_CONFIGURACAO_GRAVA"), Run());
        // Reloading the shared instance proves save wrote the prefs.
        ChuteDescricao.getChuteDescricao().load();
        Assert.Equal("XX", ChuteDescricao.getChuteDescricao().tecnica[12]);

        Run("click MessageDialog.onButtonOkClicked", "click PanelConfiguracao.onButtonLimparClicked");
        // Limpar empties the fields on screen only; the saved and loaded value is still XX.
        // Resetar then restores the default, shown after changing tab.
        Assert.Contains("tecnica[12]: []", Run());
        Assert.Equal("XX", ChuteDescricao.getChuteDescricao().tecnica[12]);
        Run("click PanelConfiguracao.onButtonResetarClicked", "click PanelConfiguracao.onButtonAbaClicked 1");
        Assert.Contains("tecnica[12]: [C-BD]", Run());
    }

    [Fact]
    public void IndividualFightIsLoggedTapByTapWithRoundAndFightSummaries()
    {
        LoggedIn();
        SaveAthleteAndEvent();
        Run("click PanelMenuAction.onButtonIndividualClicked");
        // Starting without an athlete is refused and the technique buttons stay disabled; with a
        // single athlete saved, selecting index 1 is refused, leaving 0 and no fight saved.
        Assert.Contains(T("MSG_SELECAO_ATLETA_NECESSARIO"), Run("click PanelLutaIndividual.onButtonIniciaPausaClicked"));
        Assert.StartsWith("cannot do: click PanelLutaIndividual.onButtonAtaqueClicked 3 (disabled)",
            Run("click MessageDialog.onButtonOkClicked", "click PanelLutaIndividual.onButtonAtaqueClicked 3"));
        Assert.StartsWith("cannot do", Run("click PanelLutaIndividual.onLabelAtletaCliked 0", "select PanelLutaIndividual.nomeAtletaDd 1"));
        Assert.Equal(0, Scene["PanelLutaIndividual"].GetComponent<PanelLutaIndividual>().nomeAtletaDd.value);
        Assert.Empty(UserInfo.getUserInfo().competicao);
        Assert.Contains("lbContraAtaque: Bia", ChooseAthlete());
        // The timer counts down from 02:00, so two seconds in it shows 01:58.
        Assert.Contains("tempo: [01:58]", Run("click PanelLutaIndividual.onButtonIniciaPausaClicked", "wait 2"));
        Run("click PanelLutaIndividual.onButtonAtaqueClicked 0", "click PanelLutaIndividual.onButtonAtaqueClicked 1", "click PanelLutaIndividual.onButtonAtaqueClicked 1",
            "wait 1", "click PanelLutaIndividual.onButtonContraAtaqueClicked 1", "click PanelLutaIndividual.onButtonAtaqueClicked 1",
            "click PanelLutaIndividual.onButtonFaltaDClicked 0", "click PanelLutaIndividual.onButtonAtaqueClicked 1");
        CompeticaoInfo fight = UserInfo.getUserInfo().competicao.Single();
        // A tap is logged as round-timer-slot. Repeating the button just tapped adds PONTO instead
        // of a new record, which is why only the second attack 1 gets it. Counter buttons add 12
        // to their index, so 1 becomes 13, and foul D 0 is slot 9.
        Assert.Equal("1-01:58-0#1-01:58-1#PONTO#1-01:57-13#1-01:57-1#1-01:57-9#1-01:57-1#", fight.luta);
        Assert.Equal(58, fight.peso);

        // Waiting past the 2 minutes ends round 1 and shows its summary: one point, three attacks
        // without a point, one counter and one foul.
        string screen = Run("wait 121");
        Assert.Contains(T("MSG_ATAQUE_PONTO") + "1", screen);
        Assert.Contains(T("MSG_ATAQUE") + "3", screen);
        Assert.Contains(T("MSG_CONTRA_ATAQUE") + "1", screen);
        Assert.Contains(T("MSG_TOTAL_FALTA") + "1", screen);
        Assert.Contains("round: [2]", Run("click MessageDialog.onButtonCancelClicked"));
        // A round typed as "0" starts at 00:00 and ends on its first tick.
        Run("type PanelLutaIndividual.tempo 0", "click PanelLutaIndividual.onButtonIniciaPausaClicked", "click PanelLutaIndividual.onButtonContraAtaqueClicked 2", "wait 1");
        // After round 2, OK shows the fight summary: points and counters summed over both rounds,
        // and two rounds ended.
        screen = Run("click MessageDialog.onButtonOkClicked");
        Assert.Contains("titulo: " + T("MSG_RESUMO"), screen);
        Assert.Contains("resumo: " + T("MSG_ATAQUE_PONTO") + "1", screen);
        Assert.Contains(T("MSG_CONTRA_ATAQUE") + "2", screen);
        Assert.Contains(T("MSG_TERMINO_ROUND") + "2", screen);
    }

    [Fact]
    public void FightAndRefereeModesOpenBehindThePurchaseWithTheirOwnTechniques()
    {
        LoggedIn();
        SaveAthleteAndEvent();
        BuyPremium();
        string screen = Run("click PanelMenuAction.onButtonLutaClicked");
        Assert.StartsWith("== PanelLutaIndividual", screen);
        // Fight mode lists the technique at POS_CHUTE_LUTA, counts the counter tap as an opponent
        // technique and saves the fight as PanelLuta.
        Assert.Contains("> " + ChuteDescricao.getChuteDescricao().tecnica[ChuteDescricao.POS_CHUTE_LUTA], screen);
        ChooseAthlete();
        Run("click PanelLutaIndividual.onButtonIniciaPausaClicked", "click PanelLutaIndividual.onButtonContraAtaqueClicked 0", "wait 121");
        Assert.Contains(T("MSG_OPONENTE_TECNICA") + "1", Run());
        Assert.Equal("PanelLuta", UserInfo.getUserInfo().competicao[0].tipo);

        Run("click MessageDialog.onButtonOkClicked", "click PanelLutaIndividual.onButtonBackClicked");
        screen = Run("click PanelMenuAction.onButtonArbitroClicked");
        // Referee mode relabels the attack side and uses the technique at POS_CHUTE_ARBITRO.
        Assert.Contains("lbAtaque: " + T("MSG_ARBITRO"), screen);
        Assert.Contains("> " + ChuteDescricao.getChuteDescricao().tecnica[ChuteDescricao.POS_CHUTE_ARBITRO], screen);
    }

    [Fact]
    public void LoadingOverlayShowsWithItsSpinnerTurningAndHides()
    {
        Run();
        PanelLoadingController.Show();
        Assert.Contains("-- PanelLoading", Run());
        // The spinner is the first child of the overlay's first child; only the w component is
        // compared, which changes as it turns.
        Transform spinner = Scene["PanelLoading"].transform.GetChild(0).GetChild(0);
        Quaternion before = spinner.rotation;
        Run("wait 0.5");
        Assert.NotEqual(before.w, spinner.rotation.w);
        PanelLoadingController.Hide();
        Assert.DoesNotContain("-- PanelLoading", Run());
    }
}
