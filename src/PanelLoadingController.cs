/*
 * Static Show and Hide toggle the loading panel through the last instance whose Awake ran; calling
 * them before that throws.
 */
using UnityEngine;

public class PanelLoadingController : MonoBehaviour {

    public GameObject panelLoading;

    static PanelLoadingController Instance;

    void Awake() {
        Instance = this;
    }
        
    public static void Show() {
        Instance.panelLoading.SetActive(true);
    }

    public static void Hide() {
        Instance.panelLoading.SetActive(false);
    }
}
