/*
 * LocalizationManager loads a JSON list of key and text pairs into listOfTextNod. It picks the
 * Portuguese file when the system language is Portuguese and the English file otherwise. GetText
 * then looks keys up linearly. Localization components replace their Text content in their own
 * Awake, so they only get translations if the manager's Awake ran first.
 */
using UnityEngine;
using System;

[Serializable]
public class TextNod {
    public string key;
    public string text;
}

[Serializable]
public class ListOfTextNod {
    public TextNod[] list = new TextNod[1];
}

public class Localization : MonoBehaviour {
    public String key;

    void Awake() {
        String text = LocalizationManager.GetText(key);
        // An empty result leaves the designed text in place; a missing key returns "#key#", which
        // is not empty and is therefore shown.
        if (text.Length > 0) {
            gameObject.GetComponent<UnityEngine.UI.Text>().text = text;
        }
    }
}

public class ToolBox {
    public static String FormatText(String text) {
        // Turns "<br>" markers into newlines.
        text = text.Replace("<br>","\n");
        return text;
    }
}

public class LocalizationManager : MonoBehaviour {

    private const int ENGLISH = 0;
    private const int PORTUGUESE = 1;

    private static LocalizationManager instance;

    public TextAsset[] listOfLocalizationFiles;

    public ListOfTextNod listOfTextNod;

    public bool notExecute = false;

    void Awake() {
        // Survives scene loads; a manager created in a later scene replaces the static instance
        // and reloads the texts.
        DontDestroyOnLoad(gameObject);
        instance = this;
        LoadLocalization();
    }

    public static void LoadLocalization() {

        if (Application.systemLanguage == SystemLanguage.Portuguese) {
            // FromJsonOverwrite fills the existing object, so the JSON needs a "list" array of
            // objects with "key" and "text" fields.
            JsonUtility.FromJsonOverwrite(instance.listOfLocalizationFiles[PORTUGUESE].text, instance.listOfTextNod);
        } else {
            JsonUtility.FromJsonOverwrite(instance.listOfLocalizationFiles[ENGLISH].text, instance.listOfTextNod);
        }
        Debug.Log ("Tradutor Carregado com sucesso");
    }

    public static string GetText(string key) {
        if(instance != null && !instance.notExecute)  
        {
            foreach (TextNod textNod in instance.listOfTextNod.list) {
                if (textNod.key == key)
                    return ToolBox.FormatText(textNod.text);
            }
            return "#" + key + "#";
        }
        return string.Empty;
    }
}
