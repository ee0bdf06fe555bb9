/// <summary>
/// Serializable glyph record holding an id, position, size, UV, offsets and advance.
/// </summary>
[System.Serializable]
public class Character 
{
	public int id=0;
	public string ch;
	public float x=0;
	public float y=0;
	public float w=0;
	public float h=0;

	public float u=0;
	public float v=0;

	public float offset_x=0;
	public float offset_y=0;

	public float xadvance=0;
}
