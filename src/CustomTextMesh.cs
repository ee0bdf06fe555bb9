/*
 * Builds a text mesh with one textured quad per glyph from a CustomFont. If a TextMesh component
 * sits on the same object, the text goes to that component instead. Setting text, through the
 * property or SetText, applies textCase and then takes one of the two paths. UpdateText moves
 * karetka along each line and shifts each finished line for alignment. It then offsets every
 * vertex for the anchor and stores centerOffset for GetCenterPosition. Awake finds the TextMesh,
 * and Start only builds a mesh when none was found.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(MeshFilter),typeof(MeshRenderer))]
public class CustomTextMesh : MonoBehaviour {
    private string text_local;
	/// <summary>
	/// The setter goes through SetText, so the getter returns the text after case conversion.
	/// </summary>
	public string text {
		get { return text_local;}
		set
		{
			text_local = value;
			SetText(text_local);	
		} 
	}
	
	
	public string defaultText;
	public CustomFont customFont;
	
	public CustomTextCase textCase;
	
	List<Character> chars;
	public float size = 10f;
	public float lineSpacing;
	public float characterSpacing;
	public float spaceMultiplier = 1f;
	public TextAnchor anchor = TextAnchor.MiddleCenter;
	public TextAlignment align = TextAlignment.Center;

	MeshFilter meshFilter;
	Mesh mesh;
	
	/// <summary>
	/// karetka is the pen position in local units: x grows with each glyph's advance, and y drops
	/// at every line end.
	/// </summary>
	Vector3 karetka;
	Vector3 centerOffset;
	
	float previousSize;
	float previousLineSpacing;
	float previousCharacterSpacing;
	TextAnchor previousAnchor;
	
	TextMesh textMesh;
	Texture textureDirt;

	void Awake () {
		text_local = defaultText;
		textMesh = gameObject.GetComponent<TextMesh>();
		// The dirt texture is cached only if the material declares _DirtTex. SetText uses it later
		// to scale that texture against the main texture.
		if(GetComponent<Renderer>().sharedMaterial.HasProperty("_DirtTex")) {
			textureDirt = GetComponent<Renderer>().sharedMaterial.GetTexture("_DirtTex");
		}
	}
	// Use this for initialization
	void Start () {
		if(!textMesh) {
			chars = customFont.chars;
			if(!GetComponent<Renderer>().sharedMaterial) {
				GetComponent<Renderer>().sharedMaterial = customFont.material;
			}
			
			// A negative mip bias picks sharper mip levels. It is set on the shared material's
			// texture, so every object using that texture is affected.
			GetComponent<Renderer>().sharedMaterial.mainTexture.mipMapBias = -0.75f;
			
			if(!mesh) {
				mesh = new Mesh();
				meshFilter = GetComponent<MeshFilter>();
				UpdateText();
			}
		}
	}
	
	public void SetText(string txt) {
		if(textCase == CustomTextCase.Lower) {
			txt = txt.ToLower();
		}
		else if(textCase == CustomTextCase.Upper) {
			txt = txt.ToUpper();
		}
		
		if (textMesh)
			{
			Texture texture = GetComponent<Renderer>().sharedMaterial.mainTexture;
			if (textureDirt != null) {
				// The scale is the ratio of main to dirt texture size, e.g. a 512x256 main texture
				// with a 128x128 dirt texture gives (4, 2).
				Vector2 scaling = new Vector2 ((float)texture.width / (float)textureDirt.width, (float)texture.height / (float)textureDirt.height);
				GetComponent<Renderer>().sharedMaterial.SetTextureScale ("_DirtTex", scaling);
			}
			textMesh.text = text_local = txt;
		}
		else
		{
			text_local = txt;
			UpdateText();
		}
	}
		
	[ContextMenu("Update Text")]
	void UpdateText () {
		// UpdateText can be run from the context menu before Start, so the filter is fetched here
		// and a null text falls back to defaultText.
		if(!meshFilter) {
			if(text_local == null)
				text_local = defaultText;
			meshFilter = GetComponent<MeshFilter>();
		}
		
		if(!meshFilter)
			return;
		
		
		chars = customFont.chars;
		if(!mesh) { 
			mesh = new Mesh();
			meshFilter = GetComponent<MeshFilter>();
		}
		mesh.Clear();
		List<Vector3> vertexArray = new List<Vector3>();
		List<Vector3> normalsArray = new List<Vector3>();
		List<Color> colorsArray = new List<Color>();
		List<Vector2> uvArray = new List<Vector2>();
		List<int> trianglesArray = new List<int>();
		Vector3 pos = Vector3.zero;
		Vector2 pos2 = Vector2.zero;
		
		karetka = Vector3.zero;
		Vector3 normal = - Vector3.forward;
		
		Vector3 cursor = Vector3.zero;
		int trisCount = 0;
		int linestart = 0;
		float maxTwidth = 0f;
		
		foreach(char ch in text_local) {
			Character character = customFont.FindCharacter(ch);
			// A glyph with id 63 ends the current line. Characters missing from the font resolve
			// to unknownCharacter, so when that glyph has id 63 they also end the line.
			if(character.id == 63)
			{
				if(align == TextAlignment.Center) {
					cursor = -0.5f * Vector3.right;
				}
				else
					if(align == TextAlignment.Right) {
					cursor = -1f * Vector3.right;
				}
				else {
					cursor = Vector3.zero;
				}

				for(int i = linestart; i < vertexArray.Count; i++)
				{
					vertexArray[i] += cursor * karetka.x;
				}
				maxTwidth = Mathf.Max(karetka.x, maxTwidth);
				linestart = vertexArray.Count;
				karetka.x = 0f;
				// The line step is lineSpacing plus that glyph's offset_y, without multiplying by
				// size.
				karetka.y -= (lineSpacing + character.offset_y);
			}
			else
			{
				// The gap before a glyph is its offset_x plus characterSpacing; for character code
				// 32 the gap is also scaled by spaceMultiplier.
				float t_spacing = character.offset_x + characterSpacing;
				
				if(character.id ==  32)
					t_spacing *= spaceMultiplier;
				
				cursor = new Vector3(t_spacing, - character.offset_y, 0);
				
				//normals and coords
				pos = new Vector3(0, 0, 0);
				
				//-----
				pos.x *= character.w;
				pos.y *= character.h;
				
				pos += cursor;
				normalsArray.Add(normal);
                // Corners are added top-left, top-right, bottom-right, bottom-left. The glyph
                // offset is scaled by size together with the corner.
                vertexArray.Add(karetka + pos * size);
				//------
				pos = new Vector3(1, 0, 0);
				pos.x *= character.w;
				pos.y *= character.h;
				pos += cursor;
				normalsArray.Add(normal);
                vertexArray.Add(karetka + pos * size);
				//-----
				pos = new Vector3(1, -1, 0);
				pos.x *= character.w;
				pos.y *= character.h;
				pos += cursor;
				normalsArray.Add(normal);
                vertexArray.Add(karetka + pos * size);
				//-------
				pos = new Vector3(0, -1, 0);
				pos.x *= character.w;
				pos.y *= character.h;
				pos += cursor;
				normalsArray.Add(normal);
                vertexArray.Add(karetka + pos * size);

				//-----------------
				
				//texture
				pos2 = new Vector2(character.x , character.y);
				uvArray.Add(pos2);
				pos2 = new Vector2(character.x + character.u, character.y);
				uvArray.Add(pos2);
				pos2 = new Vector2(character.x + character.u, character.y - character.v);
				uvArray.Add(pos2);
				pos2 = new Vector2(character.x, character.y - character.v);
				uvArray.Add(pos2);
				
				//---------------
				trianglesArray.Add(trisCount);
				trianglesArray.Add(trisCount + 1);
				trianglesArray.Add(trisCount + 2);
				trianglesArray.Add(trisCount);
				trianglesArray.Add(trisCount + 2);
				trianglesArray.Add(trisCount + 3);

				// The advance is size * (w + gap), e.g. size 10, w 0.05 and gap 0.01 move karetka
				// by 0.6.
				karetka += Vector3.right * size * (character.w + t_spacing);
				trisCount +=4;
			}

		}
		
		//Last Line Align
		if(linestart > 0) {
			if(align == TextAlignment.Center) {
				cursor = -0.5f * Vector3.right;
			}
			else
				if(align == TextAlignment.Right) {
				cursor = -1f * Vector3.right;
			}
			else {
				cursor = Vector3.zero;
			}
			
			for(int i = linestart; i < vertexArray.Count; i++)
			{
				vertexArray[i] += cursor * karetka.x;
			}
		}

		maxTwidth = Mathf.Max(karetka.x, maxTwidth);
		cursor = Vector3.zero;
		
		//----------------------------------------------------------------
		
		float h_off = 0f;
		float ft_line_ascend = 2.0f;
		float ft_line_descend = 1.0f;
		// The anchor shifts x by 0, -0.5 or -1 times the widest line. For y, it adds a multiple of
		// size times the first font glyph's offset_y, and subtracts half (middle) or all (lower)
		// of karetka.y, which is negative after line breaks. chars must therefore be non-empty.
		switch(anchor)
		{
		case TextAnchor.MiddleLeft:
			cursor.y = ft_line_descend * size * chars[0].offset_y;
			cursor.y -= karetka.y * 0.5f;
			break;
		case TextAnchor.MiddleCenter:
			cursor.x = -0.5f * maxTwidth;
			cursor.y = ft_line_descend * size * chars[0].offset_y;
			cursor.y -= karetka.y * 0.5f;
			break;
		case TextAnchor.MiddleRight:
			cursor.x = -1f * maxTwidth;
			cursor.y = ft_line_descend * size * chars[0].offset_y;
			cursor.y -= karetka.y * 0.5f;
			break;
		case TextAnchor.LowerLeft:
			cursor.y = ft_line_ascend * size * chars[0].offset_y;
			cursor.y -= karetka.y * 1f;
			break;
		case TextAnchor.LowerCenter:
			cursor.x = -0.5f * maxTwidth;
			cursor.y = ft_line_ascend * size * chars[0].offset_y;
			cursor.y -= karetka.y * 1f;
			break;
		case TextAnchor.LowerRight:
			cursor.x =  -1f * maxTwidth;
			cursor.y = ft_line_ascend * size * chars[0].offset_y;
			cursor.y -= karetka.y * 1f;
			break;
		case TextAnchor.UpperLeft:
			cursor.y = h_off * size * chars[0].offset_y;
			break;
		case TextAnchor.UpperCenter:
			cursor.x = -0.5f * maxTwidth;
			cursor.y = h_off * size * chars[0].offset_y;
			break;
		case TextAnchor.UpperRight:
			cursor.x = -1f * maxTwidth;
			cursor.y = h_off * size *chars[0].offset_y;
			break;
		}

		cursor.y -= lineSpacing * size * chars[0].offset_y;
		// With several lines, each line is already shifted horizontally, so the anchor's x shift
		// is dropped.
		if(linestart > 0) {
			cursor.x = 0;
		}
		
		//----------------------------------------------------------------
		
		for(int i = 0; i < vertexArray.Count;i++) {
			vertexArray[i] += cursor;
		}

		// Mesh data is only assigned when at least one quad exists; empty text leaves the mesh
		// cleared.
		if (vertexArray.Count > 0)
			{
		mesh.vertices = vertexArray.ToArray();
				if (normalsArray.Count > 0)
					mesh.normals = normalsArray.ToArray();
				if (colorsArray.Count > 0)
					mesh.colors = colorsArray.ToArray();
				if (uvArray.Count > 0)
					mesh.uv = uvArray.ToArray();
		mesh.triangles = trianglesArray.ToArray();
		mesh.RecalculateBounds();
		// RecalculateNormals replaces the normals assigned above with ones computed from the
		// triangles.
		mesh.RecalculateNormals();
		}
		
		cursor.y = 0;
		// centerOffset combines the anchor's x shift with half of the final pen position.
		centerOffset = cursor + karetka * 0.5f;
 
		meshFilter.mesh = mesh;
	}

	public Vector3 GetCenterPosition() {
		// The offset from the last UpdateText is added to the world position as it is.
		return transform.position + centerOffset;
	}
}
