using UnityEngine;

/// <summary>
/// Sets up a 100-vertex line. The Update loop body is empty.
/// </summary>
public class BallController : MonoBehaviour
{
     public LineRenderer LineRenderer;
    
	// Use this for initialization
	void Start ()
    {
        
        LineRenderer.SetVertexCount(100);
	}
	
	// Update is called once per frame
	public void Update()
    {
            for(int i=0;i<100;i++)
            {
            }
    }
}
