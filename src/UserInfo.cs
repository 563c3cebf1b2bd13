/*
 * Keeps the single in-memory user record, with its competitions, events and athletes, and stores
 * it as JSON in PlayerPrefs. getUserInfo returns the single instance. load reads the stored JSON,
 * and FromJSON copies a parsed record into that instance through preenche, so references to it
 * stay valid. save writes the whole record back, and setAtleta and setEvento save right after
 * adding. The recupera methods return the first match by id or name, or null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

[System.Serializable]
public class UserInfo
{
    /// <summary>
    /// PlayerPrefs key that holds the JSON of the whole record.
    /// </summary>
    private const string USER_DATA_KEY = "USER_DATA_KEY";

    public string id = string.Empty;
    public string fullName = string.Empty;
    public string login = string.Empty;
    // Kept in memory only: the password is never written with the rest of the record.
    [NonSerialized]
    public string password = string.Empty;
    public string email = string.Empty;
    public string celular = string.Empty;

    /// <summary>
    /// preenche clears and refills these lists rather than replacing them, so a list reference
    /// taken earlier stays the live one.
    /// </summary>
    public List<CompeticaoInfo> competicao   = new List<CompeticaoInfo>();
    public List<EventoInfo> eventos         = new List<EventoInfo>();
    public List<AtletaInfo> atletas         = new List<AtletaInfo>();

    /// <summary>
    /// The only instances are the singleton and the temporaries built in FromJSON and clearData.
    /// </summary>
    private UserInfo()
    {
    }

    /// <summary>
    /// recupera as informacoes do usuario salvo em memoria
    /// </summary>
    public static UserInfo getUserInfo()
    {
        return userInfo;
    }


    /// <summary>
    /// get User Serialized
    /// </summary>
    public string ToJSON ()
    {
        return JsonUtility.ToJson (this);
    }

    /// <summary>
    /// carregar as informacoes da Memoria  
    /// </summary>
    public void load()
    {
        FromJSON (PlayerPrefs.GetString (UserInfo.USER_DATA_KEY));
    }

    /// <summary>
    /// salvar as informacoes do usuario em memoria
    /// </summary>
    public void FromJSON (string json)
    {
        // A null result is replaced by a fresh record, so the instance ends up cleared rather than
        // left as it was.
        UserInfo userFROM = JsonUtility.FromJson<UserInfo> (json);
        if (userFROM == null) {
            userFROM = new UserInfo ();
        }

        preenche (userFROM);
    }

    /// <summary>
    /// salvar as informacoes do usuario em memoria
    /// </summary>
    private void preenche (UserInfo mU)
    {
        id = mU.id;
        fullName = mU.fullName;
        login = mU.login;
        password = mU.password;
        email = mU.email;
        celular = mU.celular;

        // Elements are added by reference, so the parsed objects themselves become the live
        // entries.
        competicao.Clear();
        if ( mU.competicao != null && mU.competicao.Count > 0) {
            for(int iA = 0; iA < mU.competicao.Count; iA++)
            {
                competicao.Add(mU.competicao[iA]);
            }
        }

        atletas.Clear ();
        if (mU.atletas != null && mU.atletas.Count > 0) {
            for (int iA = 0; iA < mU.atletas.Count; iA++) {
                atletas.Add (mU.atletas [iA]);
            }
        }

        eventos.Clear ();
        if (mU.eventos != null && mU.eventos.Count > 0) {
            for (int iA = 0; iA < mU.eventos.Count; iA++) {
                eventos.Add (mU.eventos [iA]);
            }
        }
    }

    /// <summary>
    /// salvar as informacoes na Memoria  
    /// </summary>
    public void save ()
    {
        string json = JsonUtility.ToJson (this);
        PlayerPrefs.SetString (UserInfo.USER_DATA_KEY, json);
    }

    /// <summary>
    /// apagar as informacoes da Memoria  
    /// </summary>
    public void delete ()
    {
        // Removes the stored record first, then resets memory to defaults. A later save writes the
        // empty record back.
        PlayerPrefs.DeleteKey (UserInfo.USER_DATA_KEY);
        clearData ();
    }

    /// <summary>
    /// Clear data
    /// </summary>
    public void clearData ()
    {
        UserInfo defaultData = new UserInfo ();
        preenche (defaultData);
    }

    /// <summary>
    /// Linear search by id that returns the first match, or null when none matches.
    /// </summary>
    public AtletaInfo recuperaAtleta(int prCodigo)
    {
        for(int iA = 0; iA < atletas.Count; iA++)
        {
            if(prCodigo == atletas[iA].id)
            {
                return atletas[iA];
            }
        }

        return null;
    }

    public EventoInfo recuperaEvento(int prCodigo)
    {
        for (int iA = 0; iA < eventos.Count; iA++)
        {
            if (prCodigo == eventos[iA].id)
            {
                return eventos[iA];
            }
        }

        return null;
    }

    /// <summary>
    /// Matches on nome alone, so with several competitions of that name the first one wins.
    /// </summary>
    public CompeticaoInfo recuperaCompeticao(string prNome)
    {
        for (int iA = 0; iA < competicao.Count; iA++)
        {
            if (prNome == competicao[iA].nome)
            {
                return competicao[iA];
            }
        }

        return null;
    }

    public EventoInfo recuperaEvento(string prNome)
    {
        for(int iA = 0; iA < eventos.Count; iA++)
        {
            if(prNome == eventos[iA].eventName)
            {
                return eventos[iA];
            }
        }

        return null;
    }
    public AtletaInfo recuperaAtleta(string prNome)
    {
        for (int iA = 0; iA < atletas.Count; iA++)
        {
            if (prNome == atletas[iA].name)
            {
                return atletas[iA];
            }
        }

        return null;
    }

    /// <summary>
    /// Distinct, non-empty names in list order.
    /// </summary>
    public List<string> getListNomeAtleta()
    {
        List<string> atletaNames = new List<string>();
        for(int iA = 0; iA < atletas.Count; iA++)
        {
            if(!atletaNames.Contains(atletas[iA].name) && atletas[iA].name != string.Empty)
            {
                atletaNames.Add(atletas[iA].name);
            }
        }

        return atletaNames;
    }

    public List<string> getListNomeEvento()
    {
        List<string> eventoLista = new List<string>();
        for (int iA = 0; iA < eventos.Count; iA++)
        {
            if (!eventoLista.Contains(eventos[iA].eventName) && eventos[iA].eventName != string.Empty)
            {
                eventoLista.Add(eventos[iA].eventName);
            }
        }

        return eventoLista;
    }

    /// <summary>
    /// Adds the athlete and saves at once. Returns false, with nothing saved, when the name is
    /// already taken.
    /// </summary>
    public bool setAtleta(string nome, string dtNascto, double peso, string categoria)
    {
        for(int iAtleta = 0; iAtleta < atletas.Count; iAtleta++)
        {
            if(atletas[iAtleta].name == nome)
            {
                return false;
            }
        }

        AtletaInfo atleta = new AtletaInfo();
        atleta.name = nome;
        // The id is one no saved athlete has, and is used by recuperaAtleta(int). Names
        // must be unique: a duplicate returns false and nothing is saved.
        atleta.id = atletas.Count;
        // Example: with ids 0 and 2 saved, Count 2 is already taken, so the loop moves on to 3.
        while (recuperaAtleta(atleta.id) != null)
        {
            atleta.id++;
        }
        atleta.categoria = categoria;
        atleta.dtNascto = dtNascto;
        atleta.peso = peso;

        atletas.Add(atleta);
        save();

        return true;
    }


    public bool setEvento(string nome, string level, int ano)
    {
        for (int iEvento = 0; iEvento < eventos.Count; iEvento++)
        {
            if (eventos[iEvento].eventName == nome)
            {
                return false;
            }
        }

        EventoInfo evento = new EventoInfo();
        evento.eventName = nome;
        // The id is the list size at the time of adding: the first event gets 0, the next 1.
        evento.id = eventos.Count;
        evento.eventLevel = level;
        evento.ano = ano;

        eventos.Add(evento);
        save();

        return true;
    }

    public List<string> getListNomeDataCompeticao()
    {
        List<string> competicaoLista = new List<string>();
        for (int iA = 0; iA < competicao.Count; iA++)
        {
            // Entries are nome and data joined by a space. A competition with an empty name is
            // left out, and equal pairs appear once.
            string nomePosData = competicao[iA].nome + " " + competicao[iA].data;

            if (!competicaoLista.Contains(nomePosData) && competicao[iA].nome != string.Empty)
            {
                competicaoLista.Add(nomePosData);
            }
        }

        return competicaoLista;
    }

    /// <summary>
    /// One entry per competition in list order, duplicates kept.
    /// </summary>
    public List<string> getListCodigo()
    {
        List<string> competicaoLista = new List<string>();

        for (int iA = 0; iA < competicao.Count; iA++)
        {
            competicaoLista.Add(competicao[iA].codigo.ToString());
        }

        return competicaoLista;
    }


    
    // Singleton
    private static readonly UserInfo userInfo = new UserInfo();
}
