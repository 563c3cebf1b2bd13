/*
 * Masks a Unity InputField as a dd/mm/yyyy date and checks it when editing ends. Start hides the
 * field's own text and lays a cloned Text over it. OnValueChanged writes the raw input into the
 * clone with slashes added. OnEndEdit colours the clone with errorColor and shows messageBoxLabel
 * when the date is invalid, and restores the original colour and hides the label when the date is
 * valid or the field is empty.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Class to attach at the Input Field and mask his content
/// </summary>
public class InputFieldMaskDate : MonoBehaviour
{

    public Text messageBoxLabel;

    private Text textDefault;
    private Text textMask;
    private InputField inputField;
    /// <summary>
    /// Colour of the field's text before Start makes it transparent; it is reused for the mask
    /// whenever the value is valid.
    /// </summary>
    private Color defaultColor;
    public Color errorColor = Color.red;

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

        this.defaultColor = this.textDefault.color;
        // Set the text to clear
        this.textDefault.color = new Color(1, 1, 1, 0);
    }

    /// <summary>
    /// Function when the value is changed
    /// </summary>
    public void OnValueChanged()
    {
        // Example: "25121999" becomes "25/12/1999".
        this.textMask.text = inputField.text.Trim();

        if (this.textMask.text.Trim().Length > 2)
        {
            this.textMask.text = this.textMask.text.Insert(2, "/");
        }

        if (this.textMask.text.Trim().Length > 5)
        {
            this.textMask.text = this.textMask.text.Insert(5, "/");
        }
    }

    /// <summary>
    /// Funcion when the edition end
    /// </summary>
    public void OnEndEdit()
    {
        string strAux = this.textMask.text.Trim();
        // Days per month in a non-leap year. February gets 29 below only in leap years.
        int[] dms = { 31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31 };

        if (strAux.Equals(string.Empty))
        {
            if (this.messageBoxLabel != null)
                this.messageBoxLabel.gameObject.SetActive(false);

            this.textMask.color = this.defaultColor;
            return;
        }

        if (strAux.Length == 10)
        {
            try
            {
                int dia = int.Parse(strAux.Substring(0, 2));
                int mes = int.Parse(strAux.Substring(3, 2));
                int ano = int.Parse(strAux.Substring(6, 4));

                // Valid means month 1 to 12, a year after 1920 and a day within the month, so
                // 29/02/2000 passes and 29/02/2001 does not. Non-numeric parts throw, land in the
                // catch and then fail as invalid.
                if (mes > 0 && mes <= 12 &&
                    dia > 0 && dia <= (mes == 2 && ano > 1920 && System.DateTime.IsLeapYear(ano) ? 29 : dms[mes - 1]) &&
                    ano > 1920)
                {
                    if (this.messageBoxLabel != null)
                        this.messageBoxLabel.gameObject.SetActive(false);

                    this.textMask.color = this.defaultColor;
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
            this.messageBoxLabel.text = LocalizationManager.GetText("MSG_DATA_INVALIDA_P1") + strAux + LocalizationManager.GetText("MSG_DATA_INVALIDA_P2");
        }

        this.textMask.color = this.errorColor;
    }
}
