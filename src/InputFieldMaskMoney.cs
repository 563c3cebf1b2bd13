using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Class to attach at the Input Field and mask his content
/// </summary>
public class InputFieldMaskMoney : MonoBehaviour
{
    public delegate void OnValidationFinished(bool value);

    public OnValidationFinished onValidationFinished;

    private Text textDefault;
    private Text textMask;
    private InputField inputField;

    void Start()
    {
        Setup();
    }

    public void Setup()
    {
        if (textMask == null)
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

            // Set the text to clear
            this.textDefault.color = new Color(1, 1, 1, 0);
        }
    }

    public void UpdateField()
    {
        Setup();
        OnValueChanged();
    }

    /// <summary>
    /// Function when the value is changed
    /// </summary>
    public void OnValueChanged()
    {
        // Digits are treated as cents from the right. The comma goes before the last 2 digits and
        // dots go every 3 after it: "123456" becomes "1.234,56".
        this.textMask.text = inputField.text.Trim();

        if (this.textMask.text.Trim().Length > 2)
        {
            this.textMask.text = this.textMask.text.Insert(this.textMask.text.Trim().Length - 2, ",");
        }

        if (this.textMask.text.Trim().Length > 6)
        {
            this.textMask.text = this.textMask.text.Insert(this.textMask.text.Trim().Length - 6, ".");
        }

        if (this.textMask.text.Trim().Length > 10)
        {
            this.textMask.text = this.textMask.text.Insert(this.textMask.text.Trim().Length - 10, ".");
        }

        // Checks the raw field, so an empty input shows nothing instead of the currency prefix
        // alone.
        if (inputField.text.Trim().Length > 0)
        {
            this.textMask.text = LocalizationManager.GetText("MSG_MONEY_MASK") + this.textMask.text;
        }
        else
        {
            this.textMask.text = string.Empty;
        }
    }
}
