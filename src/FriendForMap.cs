using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The friends' marker on the island under the map's centre: the names of the friends who have
/// reached it, hidden when there are none.
/// </summary>
public class FriendForMap : MonoBehaviour
{
    [SerializeField]
    private Text names;

    public IEnumerator initfriendData(FriendInfo[] friends, Transform anchor)
    {
        transform.SetParent(anchor, false);
        gameObject.SetActive(friends != null && friends.Length > 0);
        if (friends != null)
        {
            string[] list = new string[friends.Length];
            for (int i = 0; i < friends.Length; i++)
                list[i] = friends[i].Name;
            names.text = string.Join(", ", list);
        }
        yield return 0;
    }
}
