/*
 * Component whose OnEnable is empty, so attaching it adds no behavior.
 */
using UnityEngine;

public class PhotoFrame : MonoBehaviour {

    void OnEnable() {
    }
}
