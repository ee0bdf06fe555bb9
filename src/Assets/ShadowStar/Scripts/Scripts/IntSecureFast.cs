// An int kept in memory XOR-ed with a key that changes on every write, so that memory scanners
// can't find the plain value (the stage's points). The default value is 0.
public struct IntSecureFast
{
	private static System.Random m_Random = new System.Random();

	private int m_nKey;
	private int m_nValue;

	public int Value
	{
		get { return m_nValue ^ m_nKey; }
		set
		{
			m_nKey = m_Random.Next(int.MinValue, int.MaxValue);
			m_nValue = value ^ m_nKey;
		}
	}

	public static IntSecureFast operator +(IntSecureFast a, int b)
	{
		a.Value = a.Value + b;
		return a;
	}
}
