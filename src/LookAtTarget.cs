/*
 * Each frame sets the Y rotation back to zero, keeping the X and Z angles captured at Awake.
 */
using UnityEngine;

public class LookAtTarget : MonoBehaviour
{
	public Transform LookTarget;

	Vector3 rightEulerAngles;

    void Awake()
    {
        rightEulerAngles = new Vector3(transform.eulerAngles.x, 0, transform.eulerAngles.z);
    }

	void Update()
	{
        transform.eulerAngles = rightEulerAngles;
	}
}
