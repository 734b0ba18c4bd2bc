using System.Collections;

/// <summary>
/// The recall activity as the server reports it: friends that may be recalled (Hashtables of uid,
/// name and siteuid strings), whether one was recalled today, the rules' numbers and the reward boxes.
/// </summary>
public class RecallData
{
	public ArrayList friendsList = new ArrayList();
	public bool isCall;
	public int callReward;
	public int day;
	public int len;
	public int max;
	public int build;
	public RecallReward[] recallRewards;
}
