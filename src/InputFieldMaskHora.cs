using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Class to attach at the Input Field and mask his content
/// </summary>
public class InputFieldMaskHora : MonoBehaviour
{

    private Text textDefault;
    private Text textMask;
    private InputField inputField;
    public Text messageBoxLabel;

    void Start()
    {
        // Recovery the components
        this.inputField = gameObject.GetComponent<InputField>();
        this.textDefault = this.inputField.textComponent;

        // Instantiate new text
        GameObject myText = Object.Instantiate(this.textDefault.gameObject);
        myText.name = "TextMask";

        // Set to thee same parent and set same local coordinates
        myText.transform.SetParent(this.textDefault.transform.parent, false);
        myText.transform.position = this.textDefault.transform.position;
        myText.transform.rotation = this.textDefault.transform.rotation;

        this.textMask = myText.GetComponent<Text>();

        // Add function to the input field
        this.inputField.onValueChanged.AddListener(delegate { OnValueChanged(); });
        this.inputField.onEndEdit.AddListener(delegate { OnEndEdit(); });

        // Set the text to clear
        this.textDefault.color = new Color(1, 1, 1, 0);
    }

    /// <summary>
    /// Function when the value is changed
    /// </summary>
    public void OnValueChanged()
    {
        this.textMask.text = inputField.text.Trim();

        // The ":" is inserted only once, so typing a colon by hand does not produce two.
        if (this.textMask.text.Trim().Length > 2 && !this.textMask.text.Contains(":"))
        {
            this.textMask.text = this.textMask.text.Insert(2, ":");
        }

        // Input is cut to "hh:mm", so longer input still shows five characters.
        if (this.textMask.text.Trim().Length > 5)
        {
            this.textMask.text = this.textMask.text.Substring(0, 5);
        }

    }

    /// <summary>
    /// Funcion when the edition end
    /// </summary>
    public void OnEndEdit()
    {
        string strAux = this.textMask.text.Trim();

        if (strAux.Equals(string.Empty))
        {
            if (this.messageBoxLabel != null)
                this.messageBoxLabel.gameObject.SetActive(false);

            return;
        }

        if (strAux.Length == 5)
        {
            try
            {
                int hora = int.Parse(strAux.Substring(0, 2));
                int minuto = int.Parse(strAux.Substring(3, 2));

                // Accepts 00:00 through 23:59. Unlike the date mask, the text colour is not
                // changed on error.
                if (minuto >= 0 && minuto < 60 &&
                    hora >= 0 && hora < 24)
                {
                    if (this.messageBoxLabel != null)
                        this.messageBoxLabel.gameObject.SetActive(false);

                    return;
                }
            }
            // caso tenha erro ao converter os dados
            catch (System.Exception ex)
            {
                Debug.Log(ex.ToString());
            }
        }

        if (this.messageBoxLabel != null)
        {
            this.messageBoxLabel.gameObject.SetActive(true);
            this.messageBoxLabel.text = LocalizationManager.GetText("MSG_HORA_INVALIDA_P1") + strAux + LocalizationManager.GetText("MSG_HORA_INVALIDA_P2");
        }
    }


}
