/*
 * Waits for a StartQuilty instance, checking once a second, then registers this transform so it is
 * turned toward the camera, and finally removes this component.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StarChaser : MonoBehaviour
{

	void Start ()
	{
	    CoroutineProxy.Start(this.ChaseStar());

	}

    IEnumerator ChaseStar()
    {
        while (true)
        {
            if (StartQuilty.instance != null)
                break;
            yield return new WaitForSeconds(1f);
        }
        StartQuilty.instance.AddFan(transform);
        Destroy(this);
    }


}
