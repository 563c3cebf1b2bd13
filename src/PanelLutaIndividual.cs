/*
 * Runs a timed scoring screen shared by three modes, chosen by Constants.ORIGEM_PEDIDO. OnEnable
 * labels the attack, counter-attack and foul buttons from ranges of the ChuteDescricao technique
 * table and keeps each range's base offset. Saving an athlete and event creates the competition
 * record that every press and summary reaches through indCompeticao. Each press appends a
 * "round-time-code#" entry, or "PONTO#" on a quick repeat, to that record's luta string. While
 * running, atualiza counts mm:ss down once per second; at zero it pauses, reads the round totals,
 * shows them and adds them to fight counters that finalLuta reports and resets.
 */
using valrarix.io.control;
using valrarix.io.model;
using valrarix.io.platform;
using valrarix.io.strings;
using valrarix.io.util;
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Aplica alterações para abertura de luta no individual, luta e arbitro
/// </summary>
public class PanelLutaIndividual : MonoBehaviour {
    // para detetacar se é um click duplo.
    public int tempoMiliSegundoDbClick = 500;
    
    /// <summary>
    /// OnEnable fills nine attack and nine counter-attack slots, and six foul buttons: the first
    /// three take the faltaD range and the last three the faltaE range.
    /// </summary>
    public Button[] buttonAtaque;
    public Button[] buttonContraAtaque;
    public Button[] buttonFalta;
    public Button buttonIniciaPause;
    public InputField tempo;
    public Slider slider;
    public InputField round;
    public Text lbAtaque;
    public Text lbContraAtaque;
    public GameObject panelAtleta;
    public Dropdown nomeAtletaDd;
    public Dropdown nomeEventoDd;
    public InputField ifNomeOponente;
    public Text lbOponente;
    public InputField ifPesoAtleta;
    public GameObject panelFinal;
    public Text resumo;
    public InputField iftotalPontos;
    public Toggle tgVencedor;

    /// <summary>
    /// True until the first atualiza tick of a round records the slider range and starting text; it
    /// is set again at round end and on enable.
    /// </summary>
    private bool primeiraVez = true;
    private string tempoInicial = string.Empty;
    private string roundInicial = string.Empty;   
    /// <summary>
    /// Base offsets into the ChuteDescricao technique table for the current mode; a press records
    /// base plus slot index as its code.
    /// </summary>
    private int ataqueD;
    private int ataqueE;
    private int faltaD;
    private int faltaE;
    /// <summary>
    /// Fight totals summed over finished rounds; finalLuta shows them and sets them back to zero.
    /// </summary>
    private int contadorAtaqueD;
    private int contadorAtaqueE;
    private int contadorFalta;
    private int contadorAtaquePontoD;
    private int contadorAtaquePontoE;

    /// <summary>
    /// indCompeticao selects the competition record created by onButtonGravarClicked; lastAtaque is
    /// the code of the last press, used to detect a repeated press.
    /// </summary>
    private int indCompeticao, lastAtaque;
    /// <summary>
    /// Time of the last technique press; ts holds the gap between it and the current press.
    /// </summary>
    private DateTime tempoDbClick = DateTime.Now;
    private TimeSpan ts = new TimeSpan();
    private bool foiDlClick; // para evitar o terceiro click
 

    void OnEnable() {        
        tempo.text = "02:00";
        primeiraVez = true;
        round.text = "1";
        tgVencedor.isOn = false;
        // The button inside the first label is enabled here and on pause, and disabled while the
        // timer runs.
        lbAtaque.GetComponentInChildren<Button>().interactable = true;
        tempo.interactable = true;
        round.interactable = false;
        setButoes(false);
        buttonIniciaPause.GetComponentInChildren<Text>().text = LocalizationManager.GetText("INICIA_BUTTON");
        // Stops any atualiza tick still scheduled from an earlier run, so a reopened panel starts
        // paused.
        CancelInvoke("atualiza");
        setButoes(false);       

        // Slot i on each side shows tecnica[base + i], where the base depends on the mode; e.g. in
        // the individual mode slot 2 shows tecnica[POS_CHUTE_ATAQUE + 2]. The bases are kept in
        // ataqueD and ataqueE, so a press on slot i later records base + i.
        for (int i = 0; i < 9; i++) {
            if (Constants.ORIGEM_PEDIDO == "PanelLutaIndividual") {               
                buttonAtaque[i].GetComponentInChildren<Text>().text = ChuteDescricao.getChuteDescricao().tecnica[i + ChuteDescricao.POS_CHUTE_ATAQUE];
                buttonContraAtaque[i].GetComponentInChildren<Text>().text = ChuteDescricao.getChuteDescricao().tecnica[i + ChuteDescricao.POS_CHUTE_CONTRA_ATAQUE];                
                lbAtaque.text = LocalizationManager.GetText("MSG_ATLETA") + "1";
                lbContraAtaque.text = LocalizationManager.GetText("MSG_ATLETA") + "2";
                lbContraAtaque.gameObject.SetActive(true);
                ataqueD = ChuteDescricao.POS_CHUTE_ATAQUE;                
                ataqueE = ChuteDescricao.POS_CHUTE_CONTRA_ATAQUE;
            } else if (Constants.ORIGEM_PEDIDO == "PanelLuta") {
                buttonAtaque[i].GetComponentInChildren<Text>().text = ChuteDescricao.getChuteDescricao().tecnica[i + ChuteDescricao.POS_CHUTE_LUTA];
                buttonContraAtaque[i].GetComponentInChildren<Text>().text = ChuteDescricao.getChuteDescricao().tecnica[i + ChuteDescricao.POS_CHUTE_LUTA_ADVERSARIO];
                lbAtaque.text = LocalizationManager.GetText("MSG_ATLETA") + "1";
                lbContraAtaque.text = LocalizationManager.GetText("MSG_ATLETA") + "2";
                lbContraAtaque.gameObject.SetActive(true);
                ataqueD = ChuteDescricao.POS_CHUTE_LUTA;                
                ataqueE = ChuteDescricao.POS_CHUTE_LUTA_ADVERSARIO;
            } else if (Constants.ORIGEM_PEDIDO == "PanelArbitro") {
                buttonAtaque[i].GetComponentInChildren<Text>().text = ChuteDescricao.getChuteDescricao().tecnica[i + ChuteDescricao.POS_CHUTE_ARBITRO];
                buttonContraAtaque[i].GetComponentInChildren<Text>().text = ChuteDescricao.getChuteDescricao().tecnica[i + ChuteDescricao.POS_CHUTE_ARBITRO_1];
                lbAtaque.text = LocalizationManager.GetText("MSG_ARBITRO");
                lbContraAtaque.text = string.Empty;
                lbContraAtaque.gameObject.SetActive(false);
                ataqueD = ChuteDescricao.POS_CHUTE_ARBITRO;                
                ataqueE = ChuteDescricao.POS_CHUTE_ARBITRO_1;
            } 

            // Slots whose technique text is empty are hidden, so a mode can use fewer than nine
            // techniques per side.
            buttonAtaque[i].gameObject.SetActive(buttonAtaque[i].GetComponentInChildren<Text>().text != string.Empty);
            buttonContraAtaque[i].gameObject.SetActive(buttonContraAtaque[i].GetComponentInChildren<Text>().text != string.Empty);
           
        }

        // Foul buttons 0 to 2 show the faltaD range and buttons 3 to 5 show the faltaE range of
        // the same table.
        for (int i = 0; i < 3; i++) {
            if (Constants.ORIGEM_PEDIDO == "PanelLutaIndividual") {
                buttonFalta[i].GetComponentInChildren<Text>().text = ChuteDescricao.getChuteDescricao().tecnica[i + ChuteDescricao.POS_FALTA_ATAQUE];
                buttonFalta[i + 3].GetComponentInChildren<Text>().text = ChuteDescricao.getChuteDescricao().tecnica[i + ChuteDescricao.POS_FALTA_CONTRA_ATAQUE];
                faltaD = ChuteDescricao.POS_FALTA_ATAQUE;
                faltaE = ChuteDescricao.POS_FALTA_CONTRA_ATAQUE;
            } else if (Constants.ORIGEM_PEDIDO == "PanelLuta") {
                buttonFalta[i].GetComponentInChildren<Text>().text = ChuteDescricao.getChuteDescricao().tecnica[i + ChuteDescricao.POS_FALTA_ADVERSARIO_D];
                buttonFalta[i + 3].GetComponentInChildren<Text>().text = ChuteDescricao.getChuteDescricao().tecnica[i + ChuteDescricao.POS_FALTA_ADVERSARIO_E];
                faltaD = ChuteDescricao.POS_FALTA_ADVERSARIO_D;
                faltaE = ChuteDescricao.POS_FALTA_ADVERSARIO_E;
            } else if (Constants.ORIGEM_PEDIDO == "PanelArbitro") {
                buttonFalta[i].GetComponentInChildren<Text>().text = ChuteDescricao.getChuteDescricao().tecnica[i + ChuteDescricao.POS_FALTA_ARBITRO];
                buttonFalta[i + 3].GetComponentInChildren<Text>().text = ChuteDescricao.getChuteDescricao().tecnica[i + ChuteDescricao.POS_FALTA_ARBITRO_1];
                faltaD = ChuteDescricao.POS_FALTA_ARBITRO;
                faltaE = ChuteDescricao.POS_FALTA_ARBITRO_1;
            }

            buttonFalta[i].gameObject.SetActive(buttonFalta[i].GetComponentInChildren<Text>().text != string.Empty);
            buttonFalta[i + 3].gameObject.SetActive(buttonFalta[i + 3].GetComponentInChildren<Text>().text != string.Empty);
        }
    }

    /// <summary>
    /// InvokeRepeating calls this once per second while a round runs. It reads tempo as mm:ss into
    /// total seconds, removes one and writes the result back zero-padded; e.g. "01:30" gives 60 +
    /// 30 = 90, then 89, shown as "01:29".
    /// </summary>
    void atualiza() {
        if (tempo.text != string.Empty) {
            int minutos = 0;
            int segundos = 0;
            int res = 0;
            int u = 2;               

            // If the minute part does not parse, minutos stays at 0.
            if (int.TryParse(tempo.text.Substring(0, 2), out minutos)) {
                minutos *= 60;
            }     

            // Text typed without a colon, e.g. "0130", gets one at index 2. Substring(3, 2) then
            // needs at least five characters, which the padding in onButtonIniciaPausaClicked
            // provides.
            if (!tempo.text.Contains(":")) {
                tempo.text = tempo.text.Insert(2, ":");
            }

            // Minutes are added only when the seconds part parses. Otherwise segundos is 0, drops
            // to -1 and the round ends on this tick.
            if (int.TryParse(tempo.text.Substring(3, 2), out segundos)) {
                segundos += minutos;
            }

            // slider.maxValue becomes the full round length in seconds, and the slider empties
            // right to left as its value falls. tempoInicial keeps the starting text for the reset
            // at round end.
            if (primeiraVez) {
                slider.maxValue = segundos;
                slider.direction = Slider.Direction.RightToLeft;
                tempoInicial = tempo.text;
                primeiraVez = false;
            }

            segundos--;
            slider.value = segundos;

            if (segundos < 60) {
                if (segundos < 10) {
                    tempo.text = "00:0" + segundos;
                } else {
                    tempo.text = "00:" + segundos;
                }
            } else {
                // res is the whole minutes and dif the remaining seconds; e.g. 605 gives res 10
                // and dif 5, shown as "10:05" with no extra leading zero.
                res = segundos / 60;
                int dif = segundos - (res * 60);
                if (res < 10) {
                    tempo.text = "0" + res + ":" + (dif < 10 ? "0" + dif : string.Empty + dif);
                } else {
                    tempo.text = res + ":" + (dif < 10 ? "0" + dif : string.Empty + dif);
                }
            }

            // Round end (a timer started at 00:00 ends on its first tick): the timer text returns to
            // its starting value and the next start records a new range.
            if (segundos <= 0) {
                tempo.text = tempoInicial;
                primeiraVez = true;
                slider.value = 0;

                int roundInt = 0;
                // An empty or unparsable round leaves roundInt at 0 for the totals lookup and the
                // summary. A parsed value below 1 is raised to 1 and written back.
                if (round.text != string.Empty && int.TryParse(round.text, out roundInt)) {
                    if (roundInt < 1) {
                        roundInt = 1;
                    }
                    round.text = string.Empty + roundInt;
                }

                UserInfo.getUserInfo().save();
                // The round was started, so the button reads the pause text and this call takes
                // the pause branch. That branch cancels the repeating atualiza, unlocks the time
                // field and saves again.
                onButtonIniciaPausaClicked();
                string s = string.Empty;
                // The totals come back as a '#'-separated string of NAME=value fields. Each field
                // is searched in what remains after the previous one, so the fields must appear in
                // the order read below. The added numbers are the marker lengths, e.g. 13 for
                // "ATAQUE_PONTO=", and u += 1 skips the closing '#'.
                string total = UserInfo.getUserInfo().competicao[indCompeticao].getTotalPontosRound(roundInt);

                int i = total.IndexOf("ATAQUE_PONTO=") + 13;
                total = total.Substring(i);
                u = total.IndexOf("#");
                string totalAtaquePontoD = total.Substring(0, u);

                total = total.Substring(u += 1);
                i = total.IndexOf("CONTRA_ATAQUE_PONTO=") + 20;
                total = total.Substring(i);
                u = total.IndexOf("#");
                string totalAtaquePontoE = total.Substring(0, total.IndexOf("#"));
                     
                total = total.Substring(u += 1);
                i = total.IndexOf("ATAQUE_TECNICO=") + 15;
                total = total.Substring(i);
                u = total.IndexOf("#");
                string totalAtaqueD = total.Substring(0, total.IndexOf("#"));

                total = total.Substring(u += 1);
                i = total.IndexOf("CONTRA_ATAQUE_TECNICO=") + 22;
                total = total.Substring(i);
                u = total.IndexOf("#");
                string totalAtaqueE = total.Substring(0, total.IndexOf("#"));

                total = total.Substring(u += 1);
                i = total.IndexOf("FALTA_D=") + 8;
                total = total.Substring(i);
                u = total.IndexOf("#");
                string totalFaltaD = total.Substring(0, total.IndexOf("#"));

                total = total.Substring(u += 1);
                i = total.IndexOf("FALTA_E=") + 8;
                total = total.Substring(i);
                u = total.IndexOf("#");
                string totalFaltaE = total.Substring(0, total.IndexOf("#"));

                // Only the labels differ between modes; each mode shows the same four totals.
                if (Constants.ORIGEM_PEDIDO == "PanelLutaIndividual") {                    
                    s = LocalizationManager.GetText("MSG_ATAQUE_PONTO") + totalAtaquePontoD;
                    s += '\n' + LocalizationManager.GetText("MSG_CONTRA_ATAQUE_PONTO") + totalAtaquePontoE;
                    s += '\n' + LocalizationManager.GetText("MSG_ATAQUE") + totalAtaqueD;
                    s += '\n' + LocalizationManager.GetText("MSG_CONTRA_ATAQUE") + totalAtaqueE;
                } else if (Constants.ORIGEM_PEDIDO == "PanelLuta") {                    
                    s = LocalizationManager.GetText("MSG_ATLETA_PONTO") + totalAtaquePontoD;
                    s += '\n' + LocalizationManager.GetText("MSG_OPONENTE_PONTO") + totalAtaquePontoE;
                    s += '\n' + LocalizationManager.GetText("MSG_ATLETA_TECNICA") + totalAtaqueD;
                    s += '\n' + LocalizationManager.GetText("MSG_OPONENTE_TECNICA") + totalAtaqueE;
                } else if (Constants.ORIGEM_PEDIDO == "PanelArbitro") {                    
                    s = LocalizationManager.GetText("MSG_ABITRO_PONTO_D") + totalAtaquePontoD;
                    s += '\n' + LocalizationManager.GetText("MSG_ABITRO_PONTO_E") + totalAtaquePontoE;
                    s += '\n' + LocalizationManager.GetText("MSG_ARBITRO_TECNICA_D") + totalAtaqueD;
                    s += '\n' + LocalizationManager.GetText("MSG_ARBITRO_TECNICA_E") + totalAtaqueE;
                }

                int valorD = 0;
                int valorE = 0;

                // Foul totals use TryParse and fall back to 0. The four point and technique totals
                // below use int.Parse and throw if their text is not numeric.
                int.TryParse(totalFaltaD, out valorD);
                int.TryParse(totalFaltaE, out valorE);

                s += '\n' + LocalizationManager.GetText("MSG_TOTAL_FALTA") + (valorD + valorE);
                s += '\n' + LocalizationManager.GetText("MSG_TERMINO_ROUND") + roundInt;
                // The first button of the dialog calls finalLuta and the second calls
                // proximoRound.
                MessageDialogCreator.ShowMessageDialog(
                    LocalizationManager.GetText("MSG_RESUMO"),
                    s,
                    LocalizationManager.GetText("MSG_FINAL_LUTA"), LocalizationManager.GetText("MSG_PROXIMO_ROUND"),
                    this.finalLuta, this.proximoRound, null, TextAnchor.MiddleLeft
                );

                // The round totals are added to the fight counters that finalLuta reports.
                contadorFalta = contadorFalta + (valorD + valorE);
                contadorAtaquePontoD += int.Parse(totalAtaquePontoD);
                contadorAtaquePontoE += int.Parse(totalAtaquePontoE);
                contadorAtaqueD += int.Parse(totalAtaqueD);
                contadorAtaqueE += int.Parse(totalAtaqueE);
            }
        }
    }

    /// <summary>
    /// Writes the whole-fight summary from the counters into resumo and shows panelFinal. It then
    /// zeroes the counters and sets the round back to "1" for the next fight. The round shown is
    /// the current round text, which atualiza left at the finished round.
    /// </summary>
    public void finalLuta(object data) {
        string s = string.Empty;
        if (Constants.ORIGEM_PEDIDO == "PanelLutaIndividual") {            
            s = LocalizationManager.GetText("MSG_ATAQUE_PONTO") + contadorAtaquePontoD;
            s += '\n' + LocalizationManager.GetText("MSG_CONTRA_ATAQUE_PONTO") + contadorAtaquePontoE;
            s += '\n' + LocalizationManager.GetText("MSG_ATAQUE") + contadorAtaqueD;
            s += '\n' + LocalizationManager.GetText("MSG_CONTRA_ATAQUE") + contadorAtaqueE;
        } else if (Constants.ORIGEM_PEDIDO == "PanelLuta") {            
            s = LocalizationManager.GetText("MSG_ATLETA_PONTO") + contadorAtaquePontoD;
            s += '\n' + LocalizationManager.GetText("MSG_OPONENTE_PONTO") + contadorAtaquePontoE;
            s += '\n' + LocalizationManager.GetText("MSG_ATLETA_TECNICA") + contadorAtaqueD;
            s += '\n' + LocalizationManager.GetText("MSG_OPONENTE_TECNICA") + contadorAtaqueE;
        } else if (Constants.ORIGEM_PEDIDO == "PanelArbitro") {           
            s = LocalizationManager.GetText("MSG_ABITRO_PONTO_D") + contadorAtaquePontoD;
            s += '\n' + LocalizationManager.GetText("MSG_ABITRO_PONTO_E") + contadorAtaquePontoE;
            s += '\n' + LocalizationManager.GetText("MSG_ARBITRO_TECNICA_D") + contadorAtaqueD;
            s += '\n' + LocalizationManager.GetText("MSG_ARBITRO_TECNICA_E") + contadorAtaqueE;
        }

        s += '\n' + LocalizationManager.GetText("MSG_TOTAL_FALTA") + contadorFalta;
        s += '\n' + LocalizationManager.GetText("MSG_TERMINO_ROUND") + round.text;
        resumo.text = s;
        panelFinal.SetActive(true);
        contadorFalta = 0;        
        contadorAtaquePontoD = 0;
        contadorAtaquePontoE = 0;
        contadorAtaqueD = 0;
        contadorAtaqueE = 0;
        round.text = "1";
    }

    /// <summary>
    /// Advances the round field by one, e.g. "1" to "2"; empty text gives "1". atualiza has already
    /// put tempo back to its starting value, so the next start runs the new round from that time.
    /// </summary>
    public void proximoRound() {
        int roundInt = 1;
        if (round.text != string.Empty && int.TryParse(round.text, out roundInt)) {
            roundInt++;
        }
        round.text = roundInt.ToString();
    }

    /// <summary>
    /// Appends "round-time-code#" to the current record's luta string, where code is base + indice.
    /// A second press of the same code within tempoMiliSegundoDbClick ms appends "PONTO#" instead
    /// and vibrates. E.g. with 500 ms, presses at 0 and 300 ms give "1-01:45-12#PONTO#". A third
    /// press at 450 ms records a new entry, because foiDlClick is set.
    /// </summary>
    public void onButtonGenericoAtaqueClicked(int ataque, int indice) {
        ts = DateTime.Now - tempoDbClick;
        if (lastAtaque == ataque + indice && ts.TotalMilliseconds < tempoMiliSegundoDbClick && !foiDlClick) {            
            UserInfo.getUserInfo().competicao[indCompeticao].luta += "PONTO" + "#";
            foiDlClick = true;
            Handheld.Vibrate();
        } else {  
            UserInfo.getUserInfo().competicao[indCompeticao].luta += round.text + "-" + tempo.text + "-" + (ataque + indice) + "#";
            foiDlClick = false;
        }

        // The timestamp and code update on every press, so the window is measured from the latest
        // press.
        tempoDbClick = DateTime.Now;
        lastAtaque = ataque + indice;          
    }

    /// <summary>
    /// Fouls always append a full entry with no repeat check. lastAtaque is still updated, but
    /// tempoDbClick is not.
    /// </summary>
    public void onButtonGenericoFaltaClicked(int ataque, int indice) {
        UserInfo.getUserInfo().competicao[indCompeticao].luta += round.text + "-" + tempo.text + "-" + (ataque + indice) + "#";
        lastAtaque = ataque + indice;
    }

    /// <summary>
    /// The attack and counter-attack handlers add the slot index to the ataqueD or ataqueE base
    /// chosen in OnEnable.
    /// </summary>
    public void onButtonAtaqueClicked(int indice) {
        this.onButtonGenericoAtaqueClicked(ataqueD, indice);
    }

    public void onButtonContraAtaqueClicked(int indice) {
        this.onButtonGenericoAtaqueClicked(ataqueE, indice);
    }

    /// <summary>
    /// The foul handlers do the same with the faltaD and faltaE bases.
    /// </summary>
    public void onButtonFaltaDClicked(int indice) {
        this.onButtonGenericoFaltaClicked(faltaD, indice);
    }

    public void onButtonFaltaEClicked(int indice) {
        this.onButtonGenericoFaltaClicked(faltaE, indice);
    }

    /// <summary>
    /// Stops the timer before switching to the menu panel; this path makes no save.
    /// </summary>
    public void onButtonBackClicked() {
        CancelInvoke("atualiza");
        PanelManager.showPanel("PanelMenuAction");
    }

    public void onButtonIniciaPausaClicked() {
        // Start is refused while the first label still reads the localized "Atleta 1" or is empty, meaning no
        // athlete was saved through onButtonGravarClicked.
        if (lbAtaque.text == LocalizationManager.GetText("MSG_ATLETA") + "1" || lbAtaque.text == string.Empty) {
            MessageDialogCreator.ShowMessageDialog(
                PlatformConfig.applicationName,
                LocalizationManager.GetText("MSG_SELECAO_ATLETA_NECESSARIO"),
                LocalizationManager.GetText("MSG_OK"),
                null
            );
        } else if (buttonIniciaPause.GetComponentInChildren<Text>().text.Contains(LocalizationManager.GetText("INICIA_BUTTON"))) {
            // Typed digits are read as mmss, so "130" starts at "01:30".
            if (!tempo.text.Contains(":")) {
                tempo.text = tempo.text.PadLeft(4, '0').Insert(2, ":");
            }
            // timeFull is the round's starting time, so a resume after a pause keeps it unless the
            // timer was set higher while paused.
            if (primeiraVez || string.CompareOrdinal(tempo.text, UserInfo.getUserInfo().competicao[indCompeticao].timeFull) > 0) {
                // Ordinal comparison orders zero-padded mm:ss strings as times, e.g. "02:00" >
                // "01:30".
                UserInfo.getUserInfo().competicao[indCompeticao].timeFull = tempo.text;
            }
            // While the timer runs, the athlete label button, the time field and the round field
            // are locked, and the scoring buttons are enabled.
            lbAtaque.GetComponentInChildren<Button>().interactable = false;
            buttonIniciaPause.GetComponentInChildren<Text>().text = LocalizationManager.GetText("MSG_PAUSA");
            tempo.interactable = false;
            round.interactable = false;

            setButoes(true);
            // The first tick comes after 0.9 s, then one follows every second.
            InvokeRepeating("atualiza", 0.9f, 1f);
        } else {
            lbAtaque.GetComponentInChildren<Button>().interactable = true;
            tempo.interactable = true;
            round.interactable = false;
            setButoes(false);            
            buttonIniciaPause.GetComponentInChildren<Text>().text = LocalizationManager.GetText("INICIA_BUTTON");
            CancelInvoke("atualiza");
            // Pausing keeps tempo as it stands and leaves primeiraVez false, so a resume continues
            // within the same slider range.
            UserInfo.getUserInfo().save();
        }
    }

    /// <summary>
    /// The loop walks buttonAtaque's length, so buttonContraAtaque must be at least as long.
    /// buttonFalta is only touched up to its own length.
    /// </summary>
    private void setButoes(bool valor) {
        for (int i = 0; i < buttonAtaque.Length; i++) {
            buttonAtaque[i].interactable = valor;
            buttonContraAtaque[i].interactable = valor;
            if (i < buttonFalta.Length) {
                buttonFalta[i].interactable = valor;
            }
        }
    }

    /// <summary>
    /// Stores which label opened the picker in Constants.LABEL_ORIGEM and refills both dropdowns
    /// from the saved athletes and events each time it opens.
    /// </summary>
    public void onLabelAtletaCliked(int ind) {
        Constants.LABEL_ORIGEM = ind;
        panelAtleta.gameObject.SetActive(true);
        nomeAtletaDd.ClearOptions();
        nomeAtletaDd.AddOptions(UserInfo.getUserInfo().getListNomeAtleta());
        nomeEventoDd.ClearOptions();
        nomeEventoDd.AddOptions(UserInfo.getUserInfo().getListNomeEvento());
    }

    /// <summary>
    /// Creates a new competition record whose codigo equals its list index, so indCompeticao can index
    /// competicao directly. Each save appends a new record.
    /// </summary>
    public void onButtonGravarClicked() {
        // Both dropdowns need a selected, non-empty entry. Otherwise the message shown depends on
        // whether any athletes and events exist at all.
        if (nomeAtletaDd.options.Count > 0 && nomeEventoDd.options.Count > 0 && nomeAtletaDd.options[nomeAtletaDd.value].text != string.Empty && nomeEventoDd.options[nomeEventoDd.value].text != string.Empty) {
            CompeticaoInfo comp = new CompeticaoInfo();
            comp.codigo = UserInfo.getUserInfo().competicao.Count;
            indCompeticao = comp.codigo;
            UserInfo.getUserInfo().competicao.Add(comp);
            UserInfo.getUserInfo().competicao[indCompeticao].data = DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss");
            UserInfo.getUserInfo().competicao[indCompeticao].nome = nomeAtletaDd.options[nomeAtletaDd.value].text;
            EventoInfo eve = UserInfo.getUserInfo().recuperaEvento(nomeEventoDd.options[nomeEventoDd.value].text);
            UserInfo.getUserInfo().competicao[indCompeticao].anoEvento = eve.ano.ToString();
            UserInfo.getUserInfo().competicao[indCompeticao].nivelEvento = eve.eventLevel;
            UserInfo.getUserInfo().competicao[indCompeticao].nomeEvento = eve.eventName;

            double peso = 0.0;             
            // Weight text that does not parse is stored as 0.0.
            double.TryParse(ifPesoAtleta.text, out peso);
            UserInfo.getUserInfo().competicao[indCompeticao].peso = peso;

            // Showing the athlete name in lbAtaque is what lets onButtonIniciaPausaClicked start a
            // round in the athlete modes.
            lbAtaque.text = UserInfo.getUserInfo().competicao[indCompeticao].nome;
            // The mode is stored as tipo, so each record keeps which of the three screens created
            // it.
            UserInfo.getUserInfo().competicao[indCompeticao].tipo = Constants.ORIGEM_PEDIDO;
            UserInfo.getUserInfo().competicao[indCompeticao].nomeOponente = ifNomeOponente.text;
            lbContraAtaque.text = UserInfo.getUserInfo().competicao[indCompeticao].nomeOponente;
            panelAtleta.gameObject.SetActive(false);

            UserInfo.getUserInfo().save();
        } else if (UserInfo.getUserInfo().atletas.Count == 0 || UserInfo.getUserInfo().eventos.Count == 0) {
            MessageDialogCreator.ShowMessageDialog(
                PlatformConfig.applicationName,
                LocalizationManager.GetText("MSG_CADASTRAR_ATLETA_EVENTO_NECESSARIO"),
                LocalizationManager.GetText("MSG_OK"),
                null
            );
        } else {
            MessageDialogCreator.ShowMessageDialog(
                PlatformConfig.applicationName,
                LocalizationManager.GetText("MSG_SELECIONAR_ATLETA_EVENTO_NECESSARIO"),
                LocalizationManager.GetText("MSG_OK"),
                null
            );
        }
    }

    /// <summary>
    /// Closes the athlete picker without creating a record.
    /// </summary>
    public void onButtonLimpaClicked() {
        panelAtleta.gameObject.SetActive(false);
    }

    public void onButtonFecharFinalClicked() {
        panelFinal.SetActive(false);
    }
}
