using UnityEngine;

/// <summary>
/// Logs the world-space bounds size and position of the mesh once at start.
/// </summary>
public class GetHeight : MonoBehaviour
{
	// Use this for initialization
	void Start ()
    {
        Vector3 size = transform.GetComponent<MeshRenderer>().bounds.size;
        Debug.Log("GameObject Size:" + size);
        Debug.Log("Position:" + transform.position);
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}
}
