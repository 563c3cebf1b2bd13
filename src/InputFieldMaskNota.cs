/*
 * Displays a numeric entry with a comma before its last two characters. On first setup it clones
 * the InputField's text component as an overlay and makes the original text transparent. Each
 * value change then rewrites the overlay from the raw field text, which itself stays unformatted.
 */
using UnityEngine;
using UnityEngine.UI;
using System;


public class InputFieldMaskNota : MonoBehaviour
{

    public delegate void OnValidationFinished(bool value);
    public OnValidationFinished onValidationFinished;

    private UnityEngine.UI.Text textDefault;

    private UnityEngine.UI.Text textMask;

    private InputField inputField;

    // Use this for initialization
    void Start()
    {
        Setup();
    }

    public void Setup()
    {
        // The overlay doubles as the setup flag, so repeated Setup or UpdateField calls add no
        // second copy or listener.
        if (textMask == null)
        {
            inputField = this.gameObject.GetComponent<InputField>();
            textDefault = inputField.textComponent;

            GameObject g = Instantiate(textDefault.gameObject);
            g.name = "TextMask";
            g.transform.SetParent(textDefault.transform.parent, false);
            g.transform.position = textDefault.transform.position;
            g.transform.rotation = textDefault.transform.rotation;
            textMask = g.GetComponent<UnityEngine.UI.Text>();
            inputField.onValueChanged.AddListener(delegate { OnValueChanged(); });
            textDefault.color = new Color(1f, 1f, 1f, 0f);
        }
    }

    public void UpdateField()
    {
        Setup();
        OnValueChanged();
    }

    public void OnValueChanged()
    {
        textMask.text = inputField.text.Trim();
        if (textMask.text.Trim().Length > 2)
        {
            // Example: "1234" becomes "12,34", while "12" gets no comma.
            textMask.text = textMask.text.Insert(textMask.text.Trim().Length - 2, ",");
        }

        if (inputField.text.Trim().Length < 0)
        {
            textMask.text = string.Empty;
        }
    }
}
