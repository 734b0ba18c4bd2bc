/*
 * Spins the object about its local z axis at 720 degrees per second (two full turns), scaled by
 * frame time.
 */
using UnityEngine;

public class StarRotate : MonoBehaviour
{

	void Update () 
    {
        Vector3 rot = transform.localEulerAngles;
        rot.z += 720 * Time.deltaTime;
        transform.localEulerAngles = rot;
    }
}
