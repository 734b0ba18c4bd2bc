/// <summary>
/// Values 0, 1, 2 match RecallReward.canReward: not yet, claimable, claimed.
/// </summary>
public enum RecallGiftBoxStatus
{
	CannotGet,
	CanGet,
	Got
}
