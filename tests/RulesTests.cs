/*
 * Tests CompeticaoInfo, ChuteDescricao, UserInfo, QueryStringParser and InputFieldAnimator without
 * building the scene, while MaskRulesTests builds it for the masks and localized texts. A fight
 * log record reads round-timer-slot then '#', and a PONTO record right after one marks that tap as
 * a point.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The rules under the jobs: fight tallies, technique catalogue, saved user, server answers, floating label.</summary>
public class RulesTests : CleanTest
{
    // Round 1: attack 0 scores twice, attack 1 without point, attack foul 9; round 2: counter 12 scores once and once
    // not, counter foul 21.
    private const string Luta = "1-01:58-0#PONTO#1-01:50-0#PONTO#1-01:45-1#1-01:40-9#2-01:30-12#PONTO#2-00:30-12#2-00:20-21#";

    [Fact]
    public void FightTalliesCountPointsTechniquesFoulsByRoundTechniqueAndInterval()
    {
        CompeticaoInfo luta = new CompeticaoInfo { luta = Luta, tipo = "PanelLutaIndividual", timeFull = "02:00" };

        // Round 0 tallies all rounds: slot#count pairs for points (0 twice, 12 once), then
        // techniques (1, the unscored 12), then fouls (9, 21), then totals by kind, with 9 as
        // FALTA_D and 21 as FALTA_E.
        Assert.Equal("0#2#12#1#1#1#12#1#9#1#21#1#ATAQUE_PONTO=2#CONTRA_ATAQUE_PONTO=1#ATAQUE_TECNICO=1#"
            + "CONTRA_ATAQUE_TECNICO=1#FALTA_D=1#FALTA_E=1#", luta.getTotalPontosRound(0));
        Assert.Equal("12#1#12#1#21#1#ATAQUE_PONTO=0#CONTRA_ATAQUE_PONTO=1#ATAQUE_TECNICO=0#"
            + "CONTRA_ATAQUE_TECNICO=1#FALTA_D=0#FALTA_E=1#", luta.getTotalPontosRound(2));

        // Arguments are round (0 for all), a slot filter (-1 for none) and the kind (0 points, 1
        // techniques, 2 fouls); the result is indexed by slot.
        int[] pontos = luta.getPontosTipo(0, -1, 0);
        Assert.Equal((2, 1, 3), (pontos[0], pontos[12], pontos.Sum()));
        Assert.Equal("BD", luta.getDescricao()[0]);
        int[] tecnicas = luta.getPontosTipo(1, -1, 1);
        Assert.Equal((1, 1), (tecnicas[1], tecnicas.Sum()));
        int[] faltas = luta.getPontosTipo(0, -1, 2);
        Assert.Equal((1, 1, 2), (faltas[9], faltas[21], faltas.Sum()));
        int[] soAtaque = luta.getPontosTipo(0, 0, 0);
        Assert.Equal((2, 2), (soAtaque[0], soAtaque.Sum()));
        // The foul 9 comes right after a record of another technique.
        Assert.Equal("9#1#ATAQUE_PONTO=0#CONTRA_ATAQUE_PONTO=0#ATAQUE_TECNICO=0#CONTRA_ATAQUE_TECNICO=0#FALTA_D=1#FALTA_E=0#",
            luta.getTotalPontosRound(1, 9));
        luta.tipo = "Outro";
        Assert.Equal(0, luta.getPontosTipo(0, -1, 0).Sum());

        // 02:00 in 30 s steps gives five labels, each collecting the taps from the label before it
        // down to itself: 01:58, 01:50 and 01:30 go under 01:30 (index 1), 00:30 under 00:30,
        // 00:20 under 00:00.
        Assert.Equal(new[] { "02:00", "01:30", "01:00", "00:30", "00:00" }, luta.getTotalPontosIntervalo(0, -1, 30));
        // These getters read the arrays the last getTotalPontosIntervalo call filled, so that call
        // must come first and each new call replaces them.
        Assert.Equal(new[] { 0, 3, 0, 0, 0 }, luta.getPontos().Take(5));
        Assert.Equal(new[] { 0, 1, 0, 1, 0 }, luta.getTecnicas().Take(5));
        Assert.Equal(new[] { 0, 1, 0, 0, 1 }, luta.getFaltas().Take(5));
        // Round 1 alone: its two points, slot 1 and foul 9 sit at index 1, and round 2's entries
        // at indexes 3 and 4 are gone.
        luta.getTotalPontosIntervalo(1, -1, 30);
        Assert.Equal((2, 1, 1), (luta.getPontos()[1], luta.getTecnicas()[1], luta.getFaltas()[1]));
        Assert.Equal(0, luta.getTecnicas()[3] + luta.getFaltas()[4]);
        luta.getTotalPontosIntervalo(1, 9, 30);
        Assert.Equal(1, luta.getFaltas().Sum());

        // A point mark that older fights logged after a foul; a 30:00 timer with a tap in its last seconds.
        CompeticaoInfo antiga = new CompeticaoInfo { luta = "1-01:59-9#PONTO#1-00:10-1#", timeFull = "30:00" };
        // The stray PONTO after the foul still leaves FALTA_D at 1, and the slot 1 tap counts as a
        // technique.
        Assert.EndsWith("ATAQUE_TECNICO=1#CONTRA_ATAQUE_TECNICO=0#FALTA_D=1#FALTA_E=0#", antiga.getTotalPontosRound(0));
        // 30:00 in 30 s steps gives 60 intervals plus the 00:00 label, 61 in all; the tap at 00:10
        // falls in the last, index 60.
        Assert.Equal(61, antiga.getTotalPontosIntervalo(0, -1, 30).Length);
        Assert.Equal(1, antiga.getTecnicas()[60]);
    }

    [Fact]
    public void TechniqueCatalogueGroupsSlotsAndSurvivesSaveLoadAndReset()
    {
        ChuteDescricao chutes = ChuteDescricao.getChuteDescricao();
        int[] slots = { -1, 0, 8, 9, 11, 12, 20, 21, 24, 33, 36, 45, 48, 57, 60, 69, 71 };
        int[] grupos = { 0, 1, 1, 2, 2, 3, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 12 };
        // Slot -1 gives group 0; the pairs 8 and 9, 11 and 12, 20 and 21 sit where one group ends
        // and the next begins, and 69 to 71 share group 12.
        Assert.Equal(grupos, slots.Select(chutes.tipoGolpe));
        Assert.Equal(new[] { "UNKWON", "Chute Ataque", "Falta", "Chute Contra Ataque", "Ataque Oponente", "Falta Esquerda" },
            new[] { -1, 8, 9, 12, 40, 71 }.Select(chutes.tipoGolpeStr));

        chutes.tecnica[5] = "XX";
        chutes.descricao[70] = "Empurrar";
        chutes.save();
        // clearData restores the defaults in memory, FRm and empty here, without touching what
        // save wrote, so load brings the edits back; after delete, load finds nothing and the
        // defaults stay.
        chutes.clearData();
        Assert.Equal(new[] { "FRm", "" }, new[] { chutes.tecnica[5], chutes.descricao[70] });
        chutes.load();
        Assert.Equal(new[] { "XX", "Empurrar" }, new[] { chutes.tecnica[5], chutes.descricao[70] });
        chutes.delete();
        chutes.load();
        Assert.Equal(new[] { "FRm", "" }, new[] { chutes.tecnica[5], chutes.descricao[70] });
    }

    [Fact]
    public void UserKeepsAthletesEventsAndFightsThroughPrefsAndRefusesDuplicateNames()
    {
        UserInfo usuario = UserInfo.getUserInfo();
        Assert.True(usuario.setAtleta("Ana", "01/02/2000", 57.5, "Adulto"));
        // A name already saved is refused whatever the other fields, and the first entry is kept,
        // as the load below shows; setEvento does the same.
        Assert.False(usuario.setAtleta("Ana", "03/04/2001", 60, "Junior"));
        Assert.True(usuario.setEvento("Copa", "Nacional", 2024));
        Assert.False(usuario.setEvento("Copa", "Estadual", 2025));
        // The second fight repeats name and date and the third has no name; the list at the end
        // shows the repeat once and leaves the nameless one out.
        usuario.competicao.Add(new CompeticaoInfo { nome = "Ana", data = "10/05/2024", luta = Luta });
        usuario.competicao.Add(new CompeticaoInfo { nome = "Ana", data = "10/05/2024" });
        usuario.competicao.Add(new CompeticaoInfo { nome = "", data = "11/05/2024" });
        usuario.competicao.Add(new CompeticaoInfo { nome = "Ana", data = "12/05/2024" });
        usuario.save();
        usuario.clearData();
        Assert.Empty(usuario.atletas);

        usuario.load();
        AtletaInfo ana = Assert.Single(usuario.atletas);
        Assert.Equal(("Ana", 57.5, "Adulto", "01/02/2000"), (ana.name, ana.peso, ana.categoria, ana.dtNascto));
        EventoInfo copa = Assert.Single(usuario.eventos);
        Assert.Equal(("Copa", "Nacional", 2024), (copa.eventName, copa.eventLevel, copa.ano));
        Assert.Equal(Luta, usuario.competicao[0].luta);
        Assert.Equal(new[] { "Ana 10/05/2024", "Ana 12/05/2024" }, usuario.getListNomeDataCompeticao());
    }

    [Fact]
    public void ServerAnswerIsReadByKeyAndForgottenOnTheNextAnswer()
    {
        // Init parses key=value pairs split by '&' and replaces any earlier answer; a missing key
        // gives an empty string.
        QueryStringParser.Init("STATUS=OK&USER_ID=42");
        Assert.Equal("OK", QueryStringParser.GetString("STATUS"));
        Assert.Equal(42, QueryStringParser.GetInt("USER_ID"));
        Assert.Equal(string.Empty, QueryStringParser.GetString("MESSAGE"));
        QueryStringParser.Init("STATUS=FAIL");
        Assert.Equal(string.Empty, QueryStringParser.GetString("USER_ID"));
        // Only the first '=' splits key from value, so a trailing '=' stays in the value.
        QueryStringParser.Init("STATUS=SUCCESS&MESSAGE=YWI=");
        Assert.Equal("YWI=", QueryStringParser.GetString("MESSAGE"));
    }

    [Fact]
    public void FloatingLabelGoesUpOnClickDownOnEmptyEndAndUpAtOnceWithText()
    {
        InputField campo = MaskRulesTests.Campo();
        RectTransform label = new GameObject("Label").AddComponent<Text>().GetComponent<RectTransform>();
        label.SetParent(campo.transform, false);
        campo.gameObject.AddComponent<InputFieldAnimator>().rectTransformLabel = label;
        FrameLoop.Run(FrameLoop.frameTime);
        InputFieldAnimator animator = campo.GetComponent<InputFieldAnimator>();
        // The label rests at (0, 0) and rises to (-5, 16); 0.3 s of frames lets either move
        // finish.
        Vector2 cima = new Vector2(-5, 16), baixo = new Vector2(0, 0);

        animator.OnInputFieldClicked();
        FrameLoop.Run(0.3f);
        Assert.Equal(cima, label.anchoredPosition);
        campo.onEndEdit.Invoke(campo.text);
        FrameLoop.Run(0.3f);
        Assert.Equal(baixo, label.anchoredPosition);
        // Setting text raises the label at once, with no frame run.
        campo.text = "Ana";
        Assert.Equal(cima, label.anchoredPosition);
    }
}

/// <summary>Input masks and texts that need the scene's LocalizationManager and MessageDialog.</summary>
public class MaskRulesTests : SceneTest
{
    internal static InputField Campo()
    {
        InputField campo = new GameObject("campo").AddComponent<InputField>();
        campo.textComponent = new GameObject("Text").AddComponent<Text>();
        campo.textComponent.transform.SetParent(campo.transform, false);
        return campo;
    }

    /// <summary>
    /// Reading Scene builds it, so LocalizationManager and MessageDialog exist; one frame then lets
    /// the mask start.
    /// </summary>
    private T Mascara<T>(out InputField campo) where T : MonoBehaviour, new()
    {
        Assert.NotNull(Scene);
        campo = Campo();
        T mascara = campo.gameObject.AddComponent<T>();
        FrameLoop.Run(FrameLoop.frameTime);
        return mascara;
    }

    /// <summary>
    /// Setting text alone does not raise onEndEdit, so it is invoked by hand; the shown text is
    /// read from the child Text named TextMask.
    /// </summary>
    private static string Digita(InputField campo, string texto)
    {
        campo.text = texto;
        campo.onEndEdit.Invoke(campo.text);
        return campo.GetComponentsInChildren<Text>().Single(t => t.name == "TextMask").text;
    }

    /// <summary>
    /// The second number changes the last check digit; the third has all digits equal and is
    /// refused too.
    /// </summary>
    [Theory]
    [InlineData("52998224725", "529.982.247-25", true)]
    [InlineData("52998224724", "529.982.247-24", false)]
    [InlineData("11111111111", "111.111.111-11", false)]
    public void CpfIsFormattedAndCheckedWithItsMessage(string digitos, string mostrado, bool valido)
    {
        bool? validado = null;
        Mascara<InputFieldMask>(out InputField campo).onValidationFinished = v => validado = v;
        Assert.Equal(mostrado, Digita(campo, digitos));
        Assert.Equal(valido, validado);
        string tela = Run();
        Assert.Equal(!valido, tela.Contains("-- MessageDialog") && tela.Contains("message: The CPF " + mostrado + " is invalid."));
    }

    /// <summary>
    /// 29/02 passes only in a leap year; 01/01/1920 is a real date and still refused.
    /// </summary>
    [Theory]
    [InlineData("29022024", "29/02/2024", true)]
    [InlineData("29022023", "29/02/2023", false)]
    [InlineData("01011920", "01/01/1920", false)]
    public void DateIsFormattedAndCheckedForLeapYears(string digitos, string mostrado, bool valida)
    {
        InputFieldMaskDate mascara = Mascara<InputFieldMaskDate>(out InputField campo);
        Text mensagem = mascara.messageBoxLabel = new GameObject("mensagem").AddComponent<Text>();
        mensagem.gameObject.SetActive(false);
        Assert.Equal(mostrado, Digita(campo, digitos));
        Assert.Equal(!valida, mensagem.gameObject.activeSelf);
        Assert.Equal(valida ? "" : "The date " + mostrado + " is invalid.", mensagem.text);
        Assert.Equal(valida ? Color.white : Color.red, campo.GetComponentsInChildren<Text>().Single(t => t.name == "TextMask").color);
    }

    /// <summary>
    /// Digits past four are cut, and hour 24 is refused even with zero minutes.
    /// </summary>
    [Theory]
    [InlineData("12345", "12:34", true)]
    [InlineData("2400", "24:00", false)]
    public void TimeIsCutToHoursAndMinutesAndRefusesHour24(string digitos, string mostrado, bool valida)
    {
        InputFieldMaskHora mascara = Mascara<InputFieldMaskHora>(out InputField campo);
        Text mensagem = mascara.messageBoxLabel = new GameObject("mensagem").AddComponent<Text>();
        mensagem.gameObject.SetActive(false);
        Assert.Equal(mostrado, Digita(campo, digitos));
        Assert.Equal(valida ? "" : "The time 24:00 is invalid.", mensagem.text);
        Assert.Equal(!valida, mensagem.gameObject.activeSelf);
    }

    [Fact]
    public void NumberMasksShowMoneyGradeAndPhones()
    {
        Mascara<InputFieldMaskMoney>(out InputField dinheiro);
        // English prefix from CleanTest, dots for thousands and a comma before the last two digits
        // once there are more than two: 123456 shows as $ 1.234,56.
        Assert.Equal(new[] { "$ 12", "$ 1.234,56", "$ 12.345.678,90", "" },
            new[] { "12", "123456", "1234567890", "" }.Select(t => Digita(dinheiro, t)));
        Mascara<InputFieldMaskNota>(out InputField nota);
        Assert.Equal(new[] { "95", "9,50" }, new[] { "95", "950" }.Select(t => Digita(nota, t)));
        Mascara<InputFieldMaskPhone>(out InputField celular);
        // The extra twelfth digit is dropped: area code, five digits, four digits.
        Assert.Equal("(11)98765-4321", Digita(celular, "119876543210"));
        Mascara<InputFieldMaskResidencialPhone>(out InputField fixo);
        Assert.Equal("(11)3456-7890", Digita(fixo, "11345678901"));
    }

    [Fact]
    public void TextsComeInTheEnvironmentsLanguage()
    {
        string[] nomes = { "LANGUAGE", "LC_ALL", "LANG" };
        string[] antes = nomes.Select(Environment.GetEnvironmentVariable).ToArray();
        Assert.NotNull(Scene);
        try
        {
            Environment.SetEnvironmentVariable("LANGUAGE", null);
            // With LANGUAGE unset, LC_ALL en_US wins over LANG pt_BR; a missing key comes back
            // wrapped in '#'.
            Environment.SetEnvironmentVariable("LC_ALL", "en_US.UTF-8");
            Environment.SetEnvironmentVariable("LANG", "pt_BR.UTF-8");
            LocalizationManager.LoadLocalization();
            Assert.Equal("Start", LocalizationManager.GetText("INICIA_BUTTON"));
            Assert.Equal("This function requires a subscription.\nTap OK to see the subscription plans.", LocalizationManager.GetText("MSG_COMPRA_NECESSARIA"));
            Assert.Equal("#SEM_CHAVE#", LocalizationManager.GetText("SEM_CHAVE"));
            Environment.SetEnvironmentVariable("LC_ALL", null);
            LocalizationManager.LoadLocalization();
            Assert.Equal("Iniciar", LocalizationManager.GetText("INICIA_BUTTON"));
            Assert.Equal("R$ ", LocalizationManager.GetText("MSG_MONEY_MASK"));
        }
        finally
        {
            // Restoring the variables and reloading leaves later tests in this process in the
            // language CleanTest set.
            for (int i = 0; i < nomes.Length; i++)
                Environment.SetEnvironmentVariable(nomes[i], antes[i]);
            LocalizationManager.LoadLocalization();
        }
    }
}
