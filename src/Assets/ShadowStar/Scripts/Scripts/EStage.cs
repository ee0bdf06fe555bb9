// The stage scenes Stage_0 (the intro) to Stage_16; COUNT counts them
public enum EStage
{
	COUNT = GlobalGameData.TOTAL_NUM_STAGES + 1
}
