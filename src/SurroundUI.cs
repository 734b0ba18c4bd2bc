/*
 * Moves one or more sprite images around the rectangle of its own RectTransform, corner to corner
 * along the edges. The init coroutine creates, per mover, a start marker, a destination marker and
 * the visible mover, spaced InitInternal frames apart. Update then counts a frame for each mover,
 * lerps it between its two markers and, when the count reaches the leg length, steps to the next
 * corner through setAnchor. Awake destroys the object and allocates nothing unless the static
 * surroundEnable flag is true.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.SceneManagement;

public class SurroundUI : MonoBehaviour
{
    public Sprite target;
    public GameObject particle;
    /// <summary>
    /// Parallel arrays indexed by mover: start and dest are empty marker objects at the two corners
    /// of the current leg, and movers holds the visible images.
    /// </summary>
    RectTransform[] start, dest, movers;
    public initPos initStatus;
    bool inited;
    /// <summary>
    /// Current corner number per mover; it only grows, and ChangeAnchor reduces it modulo 4.
    /// </summary>
    int[] mAnchor;
    public int horizontalFrame = 90;
    public int verticleFrame = 10;
    public int InitNum = 1;
    public int InitInternal = 3;
    public float startScale = 1;
    public float scaleSub = 0.15f;
    Vector3 mStartPos;
    Vector3[] mPos;
    /// <summary>
    /// frame counts Update calls in the current leg and totalFrame is that leg's length, so
    /// frame/totalFrame is the leg's progress from 0 to 1.
    /// </summary>
    float[] frame;
    float[] totalFrame;
    //运动补偿
    Vector2 zeroOne = new Vector2(0, 1), oneZero = new Vector2(1, 0);
    [SerializeField]
    float SpeedRange = 0.1f;
    static bool surroundEnable = false;
    void Awake()
    {
        if (!surroundEnable)
        {
            Destroy(gameObject);
            return;
        }
        mAnchor = new int[InitNum];
        frame = new float[InitNum];
        totalFrame = new float[InitNum];
        mPos = new Vector3[5];
        start = new RectTransform[InitNum];
        dest = new RectTransform[InitNum];
        movers = new RectTransform[InitNum];
    }
    void Start()
    {
        // The inited flag keeps the init coroutine from starting twice.
        if (!inited && gameObject.activeInHierarchy)
        {
            inited = true;
            StartCoroutine(init());
        }
    }

    IEnumerator init()
    {
        for (int i = 0; i < InitNum; i++)
        {
            // Markers are parented with worldPositionStays false, so their placement comes from
            // the anchors that ChangeAnchor sets on this rect.
            start[i] = new GameObject().AddComponent<RectTransform>().GetComponent<RectTransform>();
            start[i].SetParent(transform, false);
            dest[i] = new GameObject().AddComponent<RectTransform>().GetComponent<RectTransform>();
            dest[i].SetParent(transform, false);
            movers[i] = new GameObject().AddComponent<RectTransform>().GetComponent<RectTransform>();
            // The mover's placement does not matter here, because schedule overwrites its world
            // position every frame.
            movers[i].SetParent(transform);
            // Only the first mover spins, by 5 degrees per frame about z, through an added
            // Rotation.
            if (i == 0)
            {
                movers[i].gameObject.AddComponent<Rotation>().axelChoose = Rotation.axel.z;
                movers[i].gameObject.GetComponent<Rotation>().Rate = 5;
            }
            if (particle != null)
            {
                GameObject clone = Instantiate(particle);
                clone.transform.SetParent(movers[i].transform);
                // The particle copy is shifted 8 units along negative local z from the mover.
                clone.transform.localPosition -= 8 * Vector3.forward;
            }
            movers[i].gameObject.AddComponent<Image>().sprite = target;
            movers[i].GetComponent<Image>().SetNativeSize();
            // Each later mover is smaller; with the defaults 1 and 0.15 the scales are 1, 0.85,
            // 0.7 and so on.
            movers[i].transform.localScale = Vector3.one * (startScale - i * scaleSub);
            setAnchor(i, (int)initStatus);
            int waited = 0;
            // Post-increment makes the loop yield exactly InitInternal frames: with 3, it yields
            // while waited is 0, 1 and 2.
            while ((waited++) < InitInternal)
            {
                yield return null;
            }
        }
    }
    int getAnchor(int index)
    {
        return mAnchor[index];
    }

    void setAnchor(int index, int anchor)
    {
        mAnchor[index] = anchor;
        ChangeAnchor(index, anchor);
        // Progress resets only once the leg has finished, and the test uses the old totalFrame. On
        // the first call totalFrame is 0, so 0/0 is NaN, the comparison is false and frame stays
        // 0.
        frame[index] = frame[index] / totalFrame[index] >= 1 ? 0 : frame[index];
        // Even corners are the vertical legs on the left and right edges and use verticleFrame;
        // odd corners use horizontalFrame. With the defaults, a side takes 10 frames and the top
        // or bottom takes 90.
        totalFrame[index] = anchor % 2 == 0 ? verticleFrame : horizontalFrame;
    }

    void ChangeAnchor(int index, int value)
    {
        // Legs run clockwise: 0 goes bottom-left to top-left, 1 top-left to top-right, 2 top-right
        // to bottom-right, and 3 bottom-right back to bottom-left.
        switch (value % 4)
        {
            case 0:
                start[index].anchorMin = Vector2.zero;
                start[index].anchorMax = Vector2.zero;
                dest[index].anchorMin = zeroOne;
                dest[index].anchorMax = zeroOne;
                break;
            case 1:
                start[index].anchorMin = zeroOne;
                start[index].anchorMax = zeroOne;
                dest[index].anchorMin = Vector2.one;
                dest[index].anchorMax = Vector2.one;
                break;
            case 2:
                start[index].anchorMin = Vector2.one;
                start[index].anchorMax = Vector2.one;
                dest[index].anchorMin = oneZero;
                dest[index].anchorMax = oneZero;
                break;
            case 3:
                start[index].anchorMin = oneZero;
                start[index].anchorMax = oneZero;
                dest[index].anchorMin = Vector2.zero;
                dest[index].anchorMax = Vector2.zero;
                break;
        }
    }
    Vector3 startPos
    {
        get { return mStartPos; }
        set { mStartPos = value; }
    }

    void schedule(int index, float percent)
    {
        // Interpolating the markers' world positions keeps the path on the rect's corners even if
        // the rect moves or resizes.
        movers[index].position = Vector3.Lerp(start[index].position, dest[index].position, percent);
    }

    void Update()
    {
        for (int i = 0; i < InitNum; i++)
        {

            if (movers[i] != null)
            {
                // Traced with totalFrame 10: the tenth update puts the mover exactly on dest, then
                // setAnchor moves to the next corner and resets frame to 0.
                frame[i]++;
                schedule(i, frame[i] / totalFrame[i]);
                setAnchor(i, getAnchor(i) + (frame[i] / totalFrame[i] >= 1 ? 1 : 0));
                // Assumes at least three children; hides the object while that child has moved more
                // than SpeedRange since the last frame.
                movers[i].gameObject.SetActive(!(Vector3.Distance(mPos[i], transform.GetChild(2).position) > SpeedRange));//补偿机制
                mPos[i] = transform.GetChild(2).position;
            }

        }
    }

    /// <summary>
    /// Values are cast to the starting corner number; the leg each one starts on is set by
    /// ChangeAnchor, not by these names.
    /// </summary>
    public enum initPos
    {
        upLeft = 0,
        upRight = 1,
        downRight = 2,
        downLeft = 3,
    }
}
