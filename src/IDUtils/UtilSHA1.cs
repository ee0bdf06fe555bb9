namespace IDUtils
{
	// The salted SHA1 of the net code (SHA1.cs), under its IDUtils name
	public static class UtilSHA1
	{
		/// <summary>
		/// Returns the same string as global::SHA1.Hash for the same input.
		/// </summary>
		public static string Hash(string strData)
		{
			return global::SHA1.Hash(strData);
		}
	}
}
