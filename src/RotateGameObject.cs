/*
 * Rotates the object every frame by axisSpeed, scaled by frame time, giving degrees per second
 * around each axis.
 */
using UnityEngine;

public class RotateGameObject : MonoBehaviour 
{

    public Vector3 axisSpeed;
	
    void Update() 
    {
        transform.Rotate(axisSpeed * Time.deltaTime);
	}
}
