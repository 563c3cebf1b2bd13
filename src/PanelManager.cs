/*
 * Shows one panel at a time by GameObject name. On first enable it indexes listOfPanels and shows
 * the first panel. showPanel activates the matching panel and deactivates every other one.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


public class PanelManager : MonoBehaviour {

    public List<GameObject> listOfPanels;

    public static PanelManager instance;
    
    public static String lastPanelAccess;

    private Dictionary<String, GameObject> dictOfPanels = new Dictionary <String, GameObject>();

    void Awake() {
        instance = this;
    }

    void OnEnable() {
        if(dictOfPanels.Count == 0)
        {
            foreach(GameObject panel in listOfPanels) {
                // Dictionary.Add throws on a repeated name, so panel names must be unique.
                dictOfPanels.Add(panel.name, panel);
            }
            //primeiro painel que aparece
            showPanel(listOfPanels[0].name);
        }
    }

    public static void showPanel(String panel){
        showPanel(panel, false);
    }

    public static void showLastPanelOpen(){
        showPanel(lastPanelAccess, false);
    }
    
    public static void showPanel(String panel, bool addStack) {
        // Recorded before any checks, so it may hold a name that was not found or was passed with
        // addStack true.
        lastPanelAccess = panel;
        // With addStack true the method only logs and changes no panel.
        if (addStack) {
            Debug.Log (" Não Adicionar ");
        } else {
            if (!instance.dictOfPanels.ContainsKey(panel)) {
                Debug.Log (" Não Encontrado ");
                return;
            }

            foreach(GameObject panelItem in instance.dictOfPanels.Values) {
                if(panelItem != null) {
                    bool b = panelItem.name.Equals (panel);
                    panelItem.SetActive(b);
                }
            }
        }
    }
}
