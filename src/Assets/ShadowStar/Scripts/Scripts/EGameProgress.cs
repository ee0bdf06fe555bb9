// A stage's progress as Stage writes it in the stage's "Status" pref (the values of EStageStatus)
public enum EGameProgress
{
	COMPLETED = EStageStatus.COMPLETED
}
