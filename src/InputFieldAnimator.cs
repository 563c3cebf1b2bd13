/*
 * Floating-label behavior for an InputField. The label tweens up and left when an empty field is
 * clicked, snaps up once text is present, and tweens back down when editing ends with the field
 * empty. Start derives both positions from the label's anchored position at that moment, so the
 * label must be at rest then.
 */
using UnityEngine;
using UnityEngine.UI;

public class InputFieldAnimator : MonoBehaviour {

    public RectTransform rectTransformLabel;

    private Vector2 targetPositionUp;
    public Vector2 targetPositionDown;
    public int deltaX = 5;
    
    private InputField inputField;

    void Start() {
        inputField = gameObject.GetComponent<InputField>();
        inputField.onValueChanged.AddListener(delegate(string s) {
            OnValueChanged();
        });
        inputField.onEndEdit.AddListener(delegate(string s) {
            OnEndEdit();
        });

        // Example: a label at (10, 0) with deltaX 5 and font size 14 gets an up position of (5,
        // 16).
        targetPositionUp.x = rectTransformLabel.anchoredPosition.x - deltaX;
        targetPositionUp.y = rectTransformLabel.anchoredPosition.y + rectTransformLabel.GetComponent<Text>().fontSize + 2;

        // Overwrites any value set in the inspector with the label's starting position.
        targetPositionDown.x = rectTransformLabel.anchoredPosition.x;
        targetPositionDown.y = rectTransformLabel.anchoredPosition.y;
    }

    public void MoveLabel(bool up) {
        // Stops a running tween first so two tweens never drive the label at once.
        iTween.Stop(rectTransformLabel.gameObject);
        Vector2 targetPosition = up ? targetPositionUp : targetPositionDown;
        // iTween interpolates over 0.25 seconds and calls OnMoveLabel by name on this object each
        // update, so that method name must stay unchanged.
        iTween.ValueTo(rectTransformLabel.gameObject, iTween.Hash(
                                            "from", rectTransformLabel.anchoredPosition,
                                            "to", targetPosition,
                                            "time", 0.25f,
                                            "onupdatetarget", gameObject,
                                            "onupdate", "OnMoveLabel")
        );
    }

    public void OnMoveLabel(Vector2 position) {
        rectTransformLabel.anchoredPosition = position;
    }

    public void OnInputFieldClicked() {
        if (inputField.text.Trim().Length == 0) {
            MoveLabel(true);
        }
    }

    public void OnValueChanged() {
        if (inputField.text.Trim().Length > 0) {
            rectTransformLabel.anchoredPosition = targetPositionUp;
        }
    }

    public void OnEndEdit() {
        if (inputField.text.Trim().Length == 0) {
            MoveLabel(false);
        }
    }
}
