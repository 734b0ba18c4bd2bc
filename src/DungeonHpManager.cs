/*
 * Draws a boss HP bar by setting `hpObj`'s width to `remainHp/totalHp` of a cached full width and
 * printing both numbers. Whatever width the bar has at the first `UpdateLength` call becomes that
 * full width.
 */
using UnityEngine;
using UnityEngine.UI;

public class DungeonHpManager : MonoBehaviour
{
    public GameObject hpObj;
    public Text Hp;
    public Text percentTXT;
    public int totalHp;
    private float mRemainHp;

    private float maxSize;

    [HideInInspector]
    public int percent
    {
        set
        {
            if (percentTXT != null)
            {
                percentTXT.text = value.ToString() + "%";
            }
        }
    }

    public int remainHp
    {
        get { return (int)mRemainHp; }
        set { mRemainHp = value; }
    }

    public void UpdateLength()
    {
        if (maxSize == 0)
        {
            maxSize = hpObj.transform.GetComponent<RectTransform>().sizeDelta.x;
        }
        // Example: with a full width of 300, 450 of 900 HP gives a width of 150.
        Vector2 size = new Vector2(maxSize * (mRemainHp/totalHp), hpObj.GetComponent<RectTransform>().sizeDelta.y);
        hpObj.transform.GetComponent<RectTransform>().sizeDelta = size;
        
        Hp.text = string.Format("{0}/{1}", remainHp, totalHp);
    }
}
