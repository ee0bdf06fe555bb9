/*
 * Produces lowercase hex SHA-1 digests of UTF-8 text, either of the text alone through HashPure or
 * with a fixed salt prefixed through Hash, which NetTransporter sends with each payload.
 */
using System.Text;
using System.Security.Cryptography;


/////////////////////////////////////////////////
public class SHA1 
{
	static string sol1 = "YOUR_HASH_SALT";

	///////////////////////////////////////////////////
	public static string HashPure(string data)
	{
		return Encode(data);
	}
	///////////////////////////////////////////////////
	public static string Hash(string data)
	{
		return Encode(sol1 + data);
	}
	///////////////////////////////////////////////////
	private static string Encode( string unhashed ) 
	{
		UTF8Encoding utf8 = new UTF8Encoding();
		byte[] data = utf8.GetBytes(unhashed);
		SHA1Managed sha1 = new SHA1Managed(); 
		byte[] hash = sha1.ComputeHash( data );

		StringBuilder sb = new StringBuilder();
		
		for (int i = 0; i < hash.Length; i++) 
			sb.Append(hash[i].ToString("x2"));

		return sb.ToString();
	}
}
