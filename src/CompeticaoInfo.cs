/*
 * Holds one saved fight and turns its event log, the luta string, into counts. The log is a chain
 * of records "round-time-technique#", and any record may be followed by a "PONTO...#" suffix that
 * marks it as scoring. getTotalPontosRound counts per technique index and getTotalPontosIntervalo
 * counts per time bucket. Both overwrite the same three private arrays, which getPontos,
 * getTecnicas, getFaltas and getPontosTipo read afterwards, so those readers show whichever call
 * ran last. getTipoTecnica sorts a technique index into one of four kinds by ranges taken from
 * ChuteDescricao.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

[System.Serializable]
public class CompeticaoInfo
{
    public int codigo = 0;
    /// <summary>
    /// Event log read by both counting methods. Each call parses it again from the start, and an
    /// empty log gives all-zero counts.
    /// </summary>
    public string luta = string.Empty;
    public string nome;
    public string nomeOponente;
    public string nomeEvento;
    public string nivelEvento;
    public string anoEvento;
    public string data;
    public string tipo;
    public double peso;
    public int totalPonto;
    /// <summary>
    /// Total fight time as "mm:ss". Both the interval labels and each event's bucket are measured
    /// from it.
    /// </summary>
    public string timeFull = string.Empty;
    public bool vencedor = false;

    /// <summary>
    /// Counts indexed by technique code (72 slots) after getTotalPontosRound, or by time bucket
    /// after getTotalPontosIntervalo.
    /// </summary>
    private int[] pontosT;
    private int[] tecnicaT;
    private int[] faltaT;

    public CompeticaoInfo()
    {
    }

    /// <summary>
    /// Counts the events of one round (0 for all rounds) and one technique (-1 for all techniques)
    /// and returns a "#"-separated report. The report holds "index#count#" for each nonzero scoring
    /// index, then each nonzero non-scoring index, then each nonzero foul index, and ends with six
    /// KEY=value# totals. The arrays it fills stay in place for getPontosTipo and the getters.
    /// </summary>
    public string getTotalPontosRound(int round, int tecnica = -1)
    {
        string subLuta = this.luta;

        int iPos = 0;
        int myRound = 0;
        string timeStr = string.Empty;
        int myTecnica = 0;
        int totalPonto = 0;
        int totalTecnica = 0;

        // Fresh arrays on each call, so counts never add up across calls. Technique codes must
        // stay below 72.
        pontosT = new int[72];
        tecnicaT = new int[72];
        faltaT = new int[72];
        descricao = new string[24];

        while (subLuta.Length > 0)
        {
            bool ativo = false;
            // The round is the text before the first "-". If a record has none, myRound keeps the
            // previous record's value.
            iPos = subLuta.IndexOf("-");
            if (iPos > 0)
            {
                myRound = int.Parse(subLuta.Substring(0, iPos));
            }

            // A record of another round is left whole here and is dropped by the skip step below.
            if (round == 0 || myRound == round)
            {
                subLuta = subLuta.Substring(++iPos);

                iPos = subLuta.IndexOf("-");
                if (iPos > 0)
                {
                    timeStr = subLuta.Substring(0, iPos);
                }

                subLuta = subLuta.Substring(++iPos);

                iPos = subLuta.IndexOf("#");
                if (iPos > 0)
                {
                    myTecnica = int.Parse(subLuta.Substring(0, iPos));
                }

                subLuta = subLuta.Substring(++iPos);

                // Example: luta "1-01:30-5#PONTO#" with round 0 and tecnica -1 reads round 1, time
                // "01:30" and technique 5. If 5 is of type 1 or 3, the PONTO suffix is consumed,
                // pontosT[5] becomes 1, and the report starts with "5#1#".
                if (tecnica == -1 || tecnica == myTecnica)
                {
                    ativo = true;
                    // Technique types 2 and 4 are fouls. A tap after a foul logs a new record, so a
                    // PONTO suffix after a foul comes only from fights logged before that; it is passed over.
                    if (getTipoTecnica(myTecnica) == 2 || getTipoTecnica(myTecnica) == 4)
                    {
                        faltaT[myTecnica] += 1;
                        if (subLuta.StartsWith("PONTO"))
                        {
                            iPos = subLuta.IndexOf("#");
                            subLuta = subLuta.Substring(++iPos);
                        }
                    }
                    else if (subLuta.Length > 0)
                    {
                        // A non-foul record counts as scoring only if the text after it starts
                        // with PONTO. Otherwise it counts as a non-scoring technique, and the next
                        // record starts right away.
                        if (subLuta.Substring(0, 5) == "PONTO")
                        {
                            totalPonto++;
                            iPos = subLuta.IndexOf("#");
                            subLuta = subLuta.Substring(++iPos);
                            pontosT[myTecnica] += 1;
                        }
                        else
                        {
                            totalTecnica++;
                            tecnicaT[myTecnica] += 1;
                        }
                    }
                    else
                    {
                        totalTecnica++;
                        tecnicaT[myTecnica] += 1;
                    }
                }
            }

            // Skipped records lose everything up to the next "#" (a record of the round was already
            // read above), plus one "PONTO...#" suffix if present, so the loop stays aligned on record
            // boundaries.
            if (!ativo)
            {
                if (round != 0 && myRound != round)
                {
                    iPos = subLuta.IndexOf("#");
                    subLuta = subLuta.Substring(++iPos);
                }

                if (subLuta.Length > 0)
                {
                    if (subLuta.Substring(0, 5) == "PONTO")
                    {
                        iPos = subLuta.IndexOf("#");
                        subLuta = subLuta.Substring(++iPos);
                    }
                }
            }
        }


        string totalPontosTecnica = string.Empty;

        int totalPontosAA = 0;
        int totalPontosCA = 0;
        int totalTecnicaA = 0;
        int totalTecnicaCA = 0;
        int totalFaltaD = 0;
        int totalFaltaE = 0;

        // These counters add the hits of every technique index of their type.
        for (int iPT = 0; iPT < pontosT.Length; iPT++)
        {
            if (pontosT[iPT] > 0)
            {
                switch (getTipoTecnica(iPT))
                {
                    case 1:
                        totalPontosAA += pontosT[iPT];
                        break;
                    case 2:
                        totalFaltaD += pontosT[iPT];
                        break;
                    case 3:
                        totalPontosCA += pontosT[iPT];
                        break;
                    case 4:
                        totalFaltaE += pontosT[iPT];
                        break;
                }

                // Appends the index and its count, e.g. "5#1#", in ascending index order.
                totalPontosTecnica = totalPontosTecnica + iPT.ToString() + "#" + pontosT[iPT].ToString() + "#";
            }
        }

        for (int iTT = 0; iTT < tecnicaT.Length; iTT++)
        {
            if (tecnicaT[iTT] > 0)
            {
                switch (getTipoTecnica(iTT))
                {
                    case 1:
                        totalTecnicaA += tecnicaT[iTT];
                        break;
                    case 2:
                        totalFaltaD += tecnicaT[iTT];
                        break;
                    case 3:
                        totalTecnicaCA += tecnicaT[iTT];
                        break;
                    case 4:
                        totalFaltaE += tecnicaT[iTT];
                        break;
                }

                totalPontosTecnica = totalPontosTecnica + iTT.ToString() + "#" + tecnicaT[iTT].ToString() + "#";
            }
        }

        for (int iTT = 0; iTT < faltaT.Length; iTT++)
        {
            if (faltaT[iTT] > 0)
            {
                switch (getTipoTecnica(iTT))
                {
                    case 1:
                        totalTecnicaA += faltaT[iTT];
                        break;
                    case 2:
                        totalFaltaD += faltaT[iTT];
                        break;
                    case 3:
                        totalTecnicaCA += faltaT[iTT];
                        break;
                    case 4:
                        totalFaltaE += faltaT[iTT];
                        break;
                }

                totalPontosTecnica = totalPontosTecnica + iTT.ToString() + "#" + faltaT[iTT].ToString() + "#";
            }
        }

        // The six totals close the report in this fixed order, each as KEY=value#, even when zero.
        totalPontosTecnica = totalPontosTecnica + "ATAQUE_PONTO=" + totalPontosAA.ToString() + "#";
        totalPontosTecnica = totalPontosTecnica + "CONTRA_ATAQUE_PONTO=" + totalPontosCA.ToString() + "#";
        totalPontosTecnica = totalPontosTecnica + "ATAQUE_TECNICO=" + totalTecnicaA.ToString() + "#";
        totalPontosTecnica = totalPontosTecnica + "CONTRA_ATAQUE_TECNICO=" + totalTecnicaCA.ToString() + "#";
        totalPontosTecnica = totalPontosTecnica + "FALTA_D=" + totalFaltaD.ToString() + "#";
        totalPontosTecnica = totalPontosTecnica + "FALTA_E=" + totalFaltaE.ToString() + "#";

        return totalPontosTecnica;
    }

    /// <summary>
    /// Refreshes the arrays through getTotalPontosRound with the same round and technique filters,
    /// then copies 24 consecutive counts from the offset of the panel named by tipo. prTipo 0 reads
    /// scoring counts, 1 non-scoring counts and any other value fouls. An unrecognised tipo returns
    /// 24 zeros. Only "PanelLutaIndividual" also fills descricao with the matching technique names.
    /// </summary>
    public int[] getPontosTipo(int prRound, int prTecnica, int prTipo)
    {
        getTotalPontosRound(prRound, prTecnica);
        int[] totalTecnicaAtaque = new int[24];

        if (tipo == "PanelLutaIndividual")
        {
            for (int iT = 0; iT < 24; iT++)
            {
                if (prTipo == 0)
                {
                    totalTecnicaAtaque[iT] = pontosT[ChuteDescricao.POS_CHUTE_ATAQUE + iT];
                }
                else if (prTipo == 1)
                {
                    totalTecnicaAtaque[iT] = tecnicaT[ChuteDescricao.POS_CHUTE_ATAQUE + iT];
                }
                else
                {
                    totalTecnicaAtaque[iT] = faltaT[ChuteDescricao.POS_CHUTE_ATAQUE + iT];
                }

                // descricao was reset to 24 nulls by getTotalPontosRound, so getDescricao returns
                // names only after this branch has run.
                descricao[iT] = ChuteDescricao.getChuteDescricao().tecnica[ChuteDescricao.POS_CHUTE_ATAQUE + iT];
            }
        }
        else if (tipo == "PanelLuta")
        {
            for (int iT = 0; iT < 24; iT++)
            {
                if (prTipo == 0)
                {
                    totalTecnicaAtaque[iT] = pontosT[ChuteDescricao.POS_CHUTE_LUTA + iT];
                }
                else if (prTipo == 1)
                {
                    totalTecnicaAtaque[iT] = tecnicaT[ChuteDescricao.POS_CHUTE_LUTA + iT];
                }
                else
                {
                    totalTecnicaAtaque[iT] = faltaT[ChuteDescricao.POS_CHUTE_LUTA + iT];
                }
            }
        }
        else if (tipo == "PanelArbitro")
        {
            for (int iT = 0; iT < 24; iT++)
            {
                if (prTipo == 0)
                {
                    totalTecnicaAtaque[iT] = pontosT[ChuteDescricao.POS_CHUTE_ARBITRO + iT];
                }
                else if (prTipo == 1)
                {
                    totalTecnicaAtaque[iT] = tecnicaT[ChuteDescricao.POS_CHUTE_ARBITRO + iT];
                }
                else
                {
                    totalTecnicaAtaque[iT] = faltaT[ChuteDescricao.POS_CHUTE_ARBITRO + iT];
                }
            }
        }

        return totalTecnicaAtaque;
    }

    /// <summary>
    /// Names for the 24 slots returned by getPontosTipo. The array is recreated empty on every
    /// getTotalPontosRound call.
    /// </summary>
    private string[] descricao;
    public string[] getDescricao()
    {
        return descricao;
    }
    public int[] getPontos()
    {
        return pontosT;
    }
    public int[] getTecnicas()
    {
        return tecnicaT;
    }
    public int[] getFaltas()
    {
        return faltaT;
    }

    /// <summary>
    /// Counts the events of one round and technique per time bucket instead of per technique, and
    /// returns the bucket labels. A bucket is how many whole intervals before the end of timeFull
    /// the event's clock time falls. Example: timeFull "02:00" with interval 30 gives labels 02:00,
    /// 01:30, 01:00, 00:30 and 00:00. An event at "01:10" gets 120/30 - 70/30 = 4 - 2 = 2, the
    /// "01:00" bucket. interval must be above zero because it is a divisor.
    /// </summary>
    public string[] getTotalPontosIntervalo(int round, int tecnica, int interval)
    {
        string subLuta = this.luta;

        int iPos = 0;
        int myRound = 0;
        string timeStr = string.Empty;
        int myTecnica = 0;

        string[] intervalLabels = getIntervalLabels(timeFull,interval);

        // One bucket per label, so the last bucket (events in the final part of an interval, up to
        // 00:00) is in range for any timeFull and interval.
        pontosT = new int[intervalLabels.Length];
        tecnicaT = new int[intervalLabels.Length];
        faltaT = new int[intervalLabels.Length];

        int myTime = 0;
        int tempo = getSecundsTimeLine(timeFull);

        while (subLuta.Length > 0)
        {
            bool ativo = false;
            iPos = subLuta.IndexOf("-");
            if (iPos > 0)
            {
                myRound = int.Parse(subLuta.Substring(0, iPos));
            }

            if (round == 0 || myRound == round)
            {
                subLuta = subLuta.Substring(++iPos);

                iPos = subLuta.IndexOf("-");
                if (iPos > 0)
                {
                    timeStr = subLuta.Substring(0, iPos);
                }

                // Each operand is divided on its own, so both times are rounded down to whole
                // intervals before subtracting. With the numbers above, an event at "02:00" lands
                // in bucket 0 and one at "00:29" in the last bucket, 4.
                myTime = (tempo / interval) - (getSecundsTimeLine(timeStr) / interval);
    

                subLuta = subLuta.Substring(++iPos);

                iPos = subLuta.IndexOf("#");
                if (iPos > 0)
                {
                    myTecnica = int.Parse(subLuta.Substring(0, iPos));
                }

                subLuta = subLuta.Substring(++iPos);

                // Here a PONTO suffix counts as scoring for any technique type. Types 1 and 3
                // without it count as technique, and every other type, 0 included, counts as a
                // foul.
                if (tecnica == -1 || tecnica == myTecnica)
                {
                    ativo = true;

                    if (subLuta.Length > 0)
                    {
                        if (subLuta.Substring(0, 5) == "PONTO")
                        {
                            iPos = subLuta.IndexOf("#");
                            subLuta = subLuta.Substring(++iPos);
                            pontosT[myTime] += 1;
                        }
                        else if (getTipoTecnica(myTecnica) == 1 || getTipoTecnica(myTecnica) == 3)
                        {
                            tecnicaT[myTime] += 1;
                        }
                        else
                        {
                            faltaT[myTime] += 1;
                        }
                    }
                    else if (getTipoTecnica(myTecnica) == 1 || getTipoTecnica(myTecnica) == 3)
                    {
                        tecnicaT[myTime] += 1;
                    }
                    else
                    {
                        faltaT[myTime] += 1;
                    }
                }
            }

            if (!ativo)
            {
                if (round != 0 && myRound != round)
                {
                    iPos = subLuta.IndexOf("#");
                    subLuta = subLuta.Substring(++iPos);
                }

                if (subLuta.Length > 0)
                {
                    if (subLuta.Substring(0, 5) == "PONTO")
                    {
                        iPos = subLuta.IndexOf("#");
                        subLuta = subLuta.Substring(++iPos);
                    }
                }
            }
        }

        return intervalLabels;
    }

    private int getTickTimeline(string inicialTime, string atualTime, int interval)
    {
        if (!inicialTime.Contains(":")) { inicialTime = inicialTime.Insert(2, ":"); }

        if (inicialTime == atualTime) { return 0; }

        int hour = 0;
        int min = 0;

        hour = int.Parse(inicialTime.Substring(0, 2));
        min = int.Parse(inicialTime.Substring(3, 2));

        int tempo = (hour * 60) + min;

        if (interval == 0) { interval = 1;  }

        int intervalos = tempo / interval;

        int atualHour = 0;
        int atualMin = 0;

        atualHour = int.Parse(atualTime.Substring(0, 2));
        atualMin = int.Parse(atualTime.Substring(3, 2));

        int currentTime = intervalos - (((atualHour * 60) + atualMin) * intervalos / tempo);

        if (currentTime < 0) { currentTime = 0; }

        return currentTime;
    }

    /// <summary>
    /// Maps a technique index to 1 or 3 for kicks and 2 or 4 for fouls by testing the
    /// ChuteDescricao ranges in order: attack group, fight group, then referee group. Any index
    /// from POS_FALTA_ARBITRO_1 up gives 4. An index matching no range gives 0, which the report
    /// totals ignore.
    /// </summary>
    private int getTipoTecnica(int tecnica)
    {
        //Ataque
        if (ChuteDescricao.POS_CHUTE_ATAQUE <= tecnica && tecnica < ChuteDescricao.POS_FALTA_ATAQUE)
        {
            return 1; //chute direto
        }
        else if (ChuteDescricao.POS_FALTA_ATAQUE <= tecnica && tecnica < ChuteDescricao.POS_CHUTE_CONTRA_ATAQUE)
        {
            return 2; //chute falta direto
        }
        else if (ChuteDescricao.POS_CHUTE_CONTRA_ATAQUE <= tecnica && tecnica < ChuteDescricao.POS_FALTA_CONTRA_ATAQUE)
        {
            return 3; //chute contra ataque direto
        }
        else if (ChuteDescricao.POS_FALTA_CONTRA_ATAQUE <= tecnica && tecnica < ChuteDescricao.POS_CHUTE_LUTA)
        {
            return 4; //chute falta contra ataque direto
        }
        else
        //Luta
        if (ChuteDescricao.POS_CHUTE_LUTA <= tecnica && tecnica < ChuteDescricao.POS_FALTA_ADVERSARIO_D)
        {
            return 1;//chute direto
        }
        else if (ChuteDescricao.POS_FALTA_ADVERSARIO_D <= tecnica && tecnica < ChuteDescricao.POS_CHUTE_LUTA_ADVERSARIO)
        {
            return 2; //chute falta direto
        }
        else if (ChuteDescricao.POS_CHUTE_LUTA_ADVERSARIO <= tecnica && tecnica < ChuteDescricao.POS_FALTA_ADVERSARIO_E)
        {
            return 3; //chute contra ataque direto
        }
        else if (ChuteDescricao.POS_FALTA_ADVERSARIO_E <= tecnica && tecnica < ChuteDescricao.POS_CHUTE_ARBITRO)
        {
            return 4;//chute falta contra ataque direto
        }
        else
        //Arbitro
        if (ChuteDescricao.POS_CHUTE_ARBITRO <= tecnica && tecnica < ChuteDescricao.POS_FALTA_ARBITRO)
        {
            return 1;//chute direto
        }
        else if (ChuteDescricao.POS_FALTA_ARBITRO <= tecnica && tecnica < ChuteDescricao.POS_CHUTE_ARBITRO_1)
        {
            return 2; //chute falta direto
        }
        else if (ChuteDescricao.POS_CHUTE_ARBITRO_1 <= tecnica && tecnica < ChuteDescricao.POS_FALTA_ARBITRO_1)
        {
            return 3; //chute contra ataque direto
        }
        else if (tecnica >= ChuteDescricao.POS_FALTA_ARBITRO_1)
        {
            return 4;//chute falta contra ataque direto
        }

        return 0;
    }

    /// <summary>
    /// Turns "mm:ss" into seconds, e.g. "01:30" into 90. A part that fails to parse counts as 0,
    /// but the string needs at least five characters.
    /// </summary>
    private int getSecundsTimeLine(string time)
    {
        int min = 0;
        int sec = 0;
        int.TryParse(time.Substring(0, 2), out min);
        int.TryParse(time.Substring(3, 2), out sec);
        return (sec + (min * 60));
    }

    /// <summary>
    /// Builds labels from timeFull counting down by interval, then adds a final "00:00", so there
    /// is one label per bucket used by getTotalPontosIntervalo.
    /// </summary>
    private string[] getIntervalLabels(string time, int interval)
    {
        int timeInSecunds = getSecundsTimeLine(timeFull);
        int DinamicInterval = (timeInSecunds / interval);

        // There is always at least one label before "00:00". For example, timeFull "00:20" with
        // interval 30 gives 0, which is raised to 1, so the labels are "00:20" and "00:00".
        if (DinamicInterval < 1) { DinamicInterval = 1; }

        string[] intervalLabels = new string[DinamicInterval+1];

        for(int cont = 0; cont < DinamicInterval; cont++)
        {
            intervalLabels[cont] = getTimeLine(timeInSecunds - (interval * cont));
        }
        intervalLabels[DinamicInterval] = "00:00";

        return intervalLabels;
    }

    /// <summary>
    /// Formats seconds as two-digit minutes and seconds, e.g. 90 becomes "01:30". 100 minutes or
    /// more give three minute digits.
    /// </summary>
    private string getTimeLine(int time)
    {
        int min = (time / 60);
        string minStr = min.ToString("D2");
        int sec = (time % 60);
        string secStr = sec.ToString("D2");

        return minStr + ":" + secStr;
    }
}
