/*
 * Draws a curve through four control points on a LineRenderer so popup motion paths can be edited.
 * Awake loads the two middle points from Popup's static marks, with type choosing the drop or hide
 * pair. Each Update redraws the curve, moves the marker balls onto the points and writes the
 * middle points back to the same marks, so moving them changes what Popup uses. Pressing S plays
 * popUp.test() as a preview.
 */
using UnityEngine;

public class DrawBezier : MonoBehaviour
{
    public int type = 0;
    // Point0 是所有点的起点
    public Vector2 pos0 = Vector2.zero;
    //// Point1 二次贝塞尔点1
    public Vector2 pos1 = Vector2.one * 0.25f;
    //// Point2 二次贝塞尔点2
    public Vector2 pos2 = Vector2.one * 0.5f;
    //// Point4 是所有点的重点
    public Vector2 pos4 = Vector2.one * 1;

    public GameObject point0;

    public GameObject point1;
    public GameObject[] balls;
    public Popup popUp;
    public GameObject line;
    LineRenderer LineRenderer;
    int pointCount = 300;

    void Awake()
    {
        LineRenderer = line.GetComponent<LineRenderer>();
        LineRenderer.SetVertexCount(pointCount);

        if (type == 0)
        {
            pos1 = Popup.markDrop1;
            pos2 = Popup.markDrop2;
        }
        else
        {
            pos1 = Popup.markHide1;
            pos2 = Popup.markHide2;
        }
    }

	// Use this for initialization
	void Start ()
    {
        
	}
	
	// Update is called once per frame
	void Update ()
    {
        for (int i = 0; i < pointCount; i++)
        {
            // t runs from 1/300 up to exactly 1, so the end point is drawn but t = 0 is never
            // sampled; the first vertex lies just past pos0.
            Vector3 point = Bezier.GetPoint(pos0, pos1, pos2, pos4, (i + 1) * (1.0f / pointCount));
            LineRenderer.SetPosition(i, point);
        }

        balls[0].transform.position = pos0;
        balls[1].transform.position = pos1;
        balls[2].transform.position = pos2;

        if (type == 0)
        {
            Popup.markDrop1 = pos1;
            Popup.markDrop2 = pos2;
        }
        else
        {
            Popup.markHide1 = pos1;
            Popup.markHide2 = pos2;
        }

        if(Input.GetKeyDown(KeyCode.S))
        {
            CoroutineProxy.Start(popUp.test());
        }
	}
}
