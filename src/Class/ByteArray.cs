/*
 * Collects bytes in memory through a BinaryWriter.
 */
using System.IO;

public class ByteArray {
	
	private MemoryStream stream;
	private BinaryWriter writer;

	public ByteArray()
	{
		stream = new MemoryStream();
		writer = new BinaryWriter(stream);
	}

	public void writeByte(byte value)
	{
		writer.Write(value);
	}


	/// <summary>
	/// Rewinds the stream and copies everything written so far into a new array.
	/// </summary>
	public byte[] GetAllBytes()
	{
		var dest = new byte[stream.Length];
		stream.Position = 0;
		stream.Read(dest, 0, dest.Length);
		return dest;
	}
}
