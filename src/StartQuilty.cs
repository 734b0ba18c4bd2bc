/*
 * Keeps the registered transforms facing the camera: each frame, every non-null fan calls LookAt
 * on the camera transform taken in Start. AddFan grows the array by one and copies the old
 * entries, ignoring null but keeping duplicates.
 */
using UnityEngine;

public class StartQuilty : MonoBehaviour
{
    public static StartQuilty instance;

    Transform[] Fans;
    Transform Star;

    void Awake()
    {
        instance = this;
        Fans = new Transform[0];
    }
    void Start ()
    {
        Star = Global.camera.transform;
    }
	
	void Update ()
    {
        ChaseStar(Star);
	}

    void OnDestroy()
    {
        Fans = null;
        Star = null;
        instance = null;
    }
    void ChaseStar(Transform target)
    {
        // Does nothing until the camera transform is set or while no fans are registered.
        if (target == null || Fans.Length == 0)
            return;
        for (int i = Fans.Length - 1; i >= 0; i--)
            if (Fans[i] != null)
                Fans[i].LookAt(target);
    }

    public void AddFan(Transform fan)
    {
        if (fan == null) 
            return;
        var newFans = new Transform[Fans.Length + 1];
        newFans[Fans.Length] = fan;
        for (int i = Fans.Length - 1; i >= 0; i--)
            newFans[i] = Fans[i];
        Fans = newFans;

    }
}
