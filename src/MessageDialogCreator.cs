/*
 * Runs one shared message dialog. ShowMessageDialog is static: it fills the title, message and
 * captions on the instance that woke last, stores the callbacks and data, and opens the panel. The
 * buttons hide the panel before calling back, so a callback may open the dialog again.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The message dialog of the scene: a title, a message and one or two buttons. OK and Cancel hide the dialog
/// first, then call back.
/// </summary>
public class MessageDialogCreator : MonoBehaviour {

    public delegate void OnButtonOkClicked(object data);
    public delegate void OnButtonCancelClicked();

    public GameObject panelDialog;
    public Text title;
    public Text message;
    public Button buttonOk;
    public Button buttonCancel;

    private static MessageDialogCreator Instance;

    private OnButtonOkClicked onOk;
    private OnButtonCancelClicked onCancel;
    private object data;

    void Awake() {
        Instance = this;
    }

    public static void ShowMessageDialog(string title, string message, string okText, string cancelText = null,
        OnButtonOkClicked onOk = null, OnButtonCancelClicked onCancel = null, object data = null, TextAnchor alignment = TextAnchor.MiddleCenter) {
        Instance.title.text = title;
        Instance.message.text = message;
        Instance.message.alignment = alignment;
        Instance.buttonOk.GetComponentInChildren<Text>().text = okText;
        // With no cancel text, only the OK button shows.
        Instance.buttonCancel.gameObject.SetActive(cancelText != null);
        Instance.buttonCancel.GetComponentInChildren<Text>().text = cancelText;
        Instance.onOk = onOk;
        Instance.onCancel = onCancel;
        // Each call replaces the callbacks and data, so a dialog shown again while open answers
        // only to the newest call.
        Instance.data = data;
        Instance.panelDialog.SetActive(true);
    }

    public void onButtonOkClicked() {
        panelDialog.SetActive(false);
        if (onOk != null) {
            onOk(data);
        }
    }

    public void onButtonCancelClicked() {
        panelDialog.SetActive(false);
        if (onCancel != null) {
            onCancel();
        }
    }
}
