using System.Collections;
using LitJson;

/// <summary>
/// The platform friends that can still be invited (JsonData {id, name}) and how many were invited.
/// </summary>
public class FriendsData
{
	public ArrayList notInvitedList = new ArrayList();
	public int invitedCount;
	public int totalCount;
	public bool rewardTag;

	public void UpdateData(ArrayList ids)
	{
		for (int i = notInvitedList.Count - 1; i >= 0; i--)
		{
			if (ids.Contains((string)((JsonData)notInvitedList[i])["id"]))
			{
				notInvitedList.RemoveAt(i);
				invitedCount++;
			}
		}
	}
}
