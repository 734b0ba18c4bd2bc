using LitJson;

/// <summary>
/// One of the three recall reward boxes: 0 cannot claim yet, 1 can claim, 2 claimed; items is what it gives.
/// </summary>
public class RecallReward
{
	public int canReward;
	public JsonData items;
}
