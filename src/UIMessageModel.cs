/// <summary>
/// What the message centre knows outside its window: the rewards still to claim (the menu's badge).
/// </summary>
public class UIMessageModel
{
	public int SystemRewardCount { get; set; }
}
