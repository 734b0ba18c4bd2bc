/*
 * Drives the lock on an unopened island. Awake puts it in a still, untilted pose with its Animator
 * off and both effects hidden. LockBreakAnim tilts the lock root to 25 degrees, starts the
 * animator, the lock effect and a sound, then shows the empty-island effect after 1.15 seconds.
 */
using UnityEngine;

using System.Collections;
public class FindNewIslandLock : MonoBehaviour
{
    public Animator lockMode;
    public GameObject lockEffect;
    public GameObject emptyIslandMode;
    public GameObject Shadow;
    public GameObject emptyIslandEffect;
    public GameObject lockRoot;


    void Awake()
    {
        lockMode.enabled = false;

        lockMode.gameObject.SetActive(true);

        lockEffect.SetActive(false);

        emptyIslandMode.SetActive(true);

        Shadow.SetActive(true);

        emptyIslandEffect.SetActive(false);

        lockRoot.transform.localEulerAngles = Vector3.zero;

    }

    public IEnumerator LockBreakAnim()
    {
        lockRoot.transform.localEulerAngles = new Vector3(25, 0, 0);
        lockMode.enabled = true;
        lockEffect.SetActive(true);
        AudioPlayer.Play("NewIslandChangeIsland.mp3");
        yield return new WaitForSeconds(1.15f);
        emptyIslandEffect.SetActive(true);
    }
}
