// A stage's state in its "<prefix><n>Status" pref (1: unlocked, not completed yet)
public enum EStageStatus
{
	LOCKED = 0,
	COMPLETED = 2,
	Completed = COMPLETED
}
