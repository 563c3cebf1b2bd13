/*
 * Serializable record of one event: its id, year, name and level, kept in UserInfo's event list.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

[System.Serializable]
public class EventoInfo
{
    private const string USER_DATA_KEY = "EVENT_DATA_KEY";

    public int id=0;
    public int ano=0;
    public string eventName = string.Empty;
    public string eventLevel = string.Empty;

    public EventoInfo()
    {
    }
   
}
