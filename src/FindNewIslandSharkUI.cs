using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The banner that names a newly found island while the map builds the road to it.
/// </summary>
public class FindNewIslandSharkUI : MonoBehaviour
{
    [SerializeField]
    private Text islandName;

    public IEnumerator Show(string name)
    {
        islandName.text = name;
        gameObject.SetActive(true);
        yield return new WaitForSeconds(0.5f);
    }

    public IEnumerator Hide()
    {
        gameObject.SetActive(false);
        yield return 0;
    }
}
