// Status values of an upgrade's production counter as saved under "<upgrade>CounterEnabled" and
// "<upgrade>CounterCompleted". The timer itself is UpgradeManager.UpgradeData (SaveCounter/LoadCounter), which
// stores 1 for a running or completed counter and DISABLED otherwise.
public static class TimerBasedUpgrade
{
	public enum ECounterStatus
	{
		DISABLED = 0
	}
}
