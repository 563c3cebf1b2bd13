/*
 * Masks a Unity InputField as a CPF number and checks its check digits. Setup hides the field's
 * own text by making it transparent and lays a cloned Text over it. OnValueChanged copies the raw
 * input into the clone with dots and a dash added, and OnEndEdit validates the masked text,
 * reports the result through onValidationFinished and shows a message dialog on failure. Setup
 * runs only once, guarded by textMask, so UpdateField can be called before Start.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Class to attach at the Input Field and mask his content
/// </summary>
public class InputFieldMask : MonoBehaviour
{
    public delegate void OnValidationFinished(bool value);

    /// <summary>
    /// Must be assigned before editing ends, because OnEndEdit calls it without a null check.
    /// </summary>
    public OnValidationFinished onValidationFinished;

    private Text textDefault;
    private Text textMask;
    private InputField inputField;

    /// <summary>
    /// Weights for the check digits: the first digit uses the last nine weights, the second uses
    /// all ten.
    /// </summary>
    int[] pesoCPF = { 11, 10, 9, 8, 7, 6, 5, 4, 3, 2 };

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
            this.inputField.onEndEdit.AddListener(delegate { OnEndEdit(); });

            // Set the text to clear
            this.textDefault.color = new Color(1, 1, 1, 0);
        }
    }

    public void UpdateField()
    {
        Setup();
        OnValueChanged();
        OnEndEdit();
    }

    /// <summary>
    /// Function when the value is changed
    /// </summary>
    public void OnValueChanged()
    {
        // Example: raw "12345678909" becomes "123.456.789-09". Each insertion checks the length
        // left by the previous one, hence positions 3, 7 and 11.
        this.textMask.text = inputField.text.Trim();

        if (this.textMask.text.Trim().Length > 3)
        {
            this.textMask.text = this.textMask.text.Insert(3, ".");
        }

        if (this.textMask.text.Trim().Length > 7)
        {
            this.textMask.text = this.textMask.text.Insert(7, ".");
        }

        if (this.textMask.text.Trim().Length > 11)
        {
            this.textMask.text = this.textMask.text.Insert(11, "-");
        }

    }

    /// <summary>
    /// Funcion when the edition end
    /// </summary>
    public void OnEndEdit()
    {
        string strAux = this.textMask.text.Trim();

        if (strAux.Equals(string.Empty))
            return;

        // Only a 14-character masked value whose digits are not all the same reaches the digit
        // check. Anything else falls through to false and the dialog.
        if (!strAux.Equals("000.000.000-00") &&
           !strAux.Equals("111.111.111-11") &&
           !strAux.Equals("222.222.222-22") &&
           !strAux.Equals("333.333.333-33") &&
           !strAux.Equals("444.444.444-44") &&
           !strAux.Equals("555.555.555-55") &&
           !strAux.Equals("666.666.666-66") &&
           !strAux.Equals("777.777.777-77") &&
           !strAux.Equals("888.888.888-88") &&
           !strAux.Equals("999.999.999-99") &&
           strAux.Length == 14)
        {
            string str = strAux.Replace(".", string.Empty);
            str = str.Replace(".", string.Empty);
            str = str.Replace("-", string.Empty);

            Debug.Log(strAux);

            if (isValidCPF(str))
            {
                onValidationFinished(true);

                return;
            }
        }
        onValidationFinished(false);

        MessageDialogCreator.ShowMessageDialog(
            PlatformConfig.applicationName,
            LocalizationManager.GetText("MSG_CPF_INVALIDO_P1") + strAux + LocalizationManager.GetText("MSG_CPF_INVALIDO_P2"),
            LocalizationManager.GetText("MSG_OK")
        );
    }

    /// <summary>
    /// Takes a weighted sum of the digits from the right, then computes 11 minus the sum mod 11,
    /// turning 10 and 11 into 0. Example: "123456789" with weights 10 down to 2 sums to 210; 210
    /// mod 11 is 1, so the result is 10, written as 0.
    /// </summary>
    private int calcularDigito(string str, int[] peso)
    {
        int soma = 0;
        int r = 0;
        int peQtd = 0;

        for (int i = str.Length - 1; i >= 0; i--)
        {
            r = int.Parse(str.Substring(i, 1));

            peQtd = peso.Length - str.Length + i;

            soma = soma + (r * peso[peQtd]);
        }

        soma = 11 - soma % 11;

        return soma > 9 ? 0 : soma;
    }

    /// <summary>
    /// Recomputes both check digits from the first nine digits and compares the result with the
    /// input. The second digit's sum includes the first digit. "12345678909" passes: the first sum
    /// gives 0, and "1234567890" weighted 11 down to 2 sums to 255, giving 9.
    /// </summary>
    private bool isValidCPF(string cpf)
    {
        if (cpf == null || cpf.Length != 11)
            return false;

        int digito1 = calcularDigito(cpf.Substring(0, 9), this.pesoCPF);
        int digito2 = calcularDigito(cpf.Substring(0, 9) + digito1, this.pesoCPF);

        return cpf.Equals(cpf.Substring(0, 9) + digito1 + digito2);
    }
}
