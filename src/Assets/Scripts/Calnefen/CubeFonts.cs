/*
 * Builds glyph bitmaps from font textures and draws text and scores as particles, with one
 * particle per lit pixel. Awake sets the singleton, presets two particle pools with huge
 * lifetimes, reads the glyphs and clones the material. Generate lays out a string for a CubeText
 * using templates from the 300-slot popup pool. PrintNumber writes a fixed nine-digit number into
 * the 150-slot number buffer. PrepareDictionary uses Dictionary.Add, so a second call throws on
 * duplicate keys. It also needs both textures assigned before Awake runs.
 */
using UnityEngine;
using System.Collections.Generic;


public class CubeFonts : MonoBehaviour {
	
	/// <summary>
	/// Awake sets this, so the last CubeFonts to wake is the one used.
	/// </summary>
	public static CubeFonts singleton;
	
	public Texture2D _FontImage;
	public Texture2D _FontImageNumbers;
	public Material _FontMaterial;
	
	public Font f_old;
	public Material m_old;
	public Font f;
	public Material m;
	
	/// <summary>
	/// The cubes are lit-pixel coordinates inside the glyph: x is the column and y is the row
	/// counted from the top. The width is the horizontal advance in pixels.
	/// </summary>
	public struct CubeCharInfo {
		public Vector2[] cubes;
		public int width;
	}
	
	/// <summary>
	/// Only '+', the ten digits, uppercase A to Z, '^' and space are mapped. Generate silently
	/// skips any other character.
	/// </summary>
	Dictionary<char, CubeCharInfo> character2letter = new Dictionary<char, CubeCharInfo>();
	/// <summary>
	/// This is indexed by digit value 0 to 9, so PrintNumber can look a digit up directly.
	/// </summary>
	CubeCharInfo[] character2letter_numbers;
	
	/// <summary>
	/// PrintNumber fills this from index 0 on every call, so the nine digits together must have at
	/// most 150 lit pixels.
	/// </summary>
	ParticleSystem.Particle[] number_particles;
	ParticleSystem.Particle[] popup_particles;
	
	/// <summary>
	/// Particle is a struct, so each pick copies a preset template. This index only rotates through
	/// the 300 templates and wraps to 0.
	/// </summary>
	int popup_pick_index;
	
	void Awake() {
		singleton = this;
		number_particles = new ParticleSystem.Particle[150];
		popup_particles = new ParticleSystem.Particle[300];
		character2letter_numbers = new CubeCharInfo[10];
		
		for(int ii=0;ii!=number_particles.Length;++ii) {
			// The huge remaining lifetime keeps the cubes from expiring on their own.
			number_particles[ii].remainingLifetime = 100000000000.0f;
			number_particles[ii].angularVelocity = 0.0f;
			number_particles[ii].startColor = Color.white;
			number_particles[ii].velocity = Vector3.zero;
		}
		
		for(int ii=0;ii!=popup_particles.Length;++ii) {
			popup_particles[ii].remainingLifetime = 100000000000.0f;
			popup_particles[ii].angularVelocity = 0.0f;
			popup_particles[ii].startColor = Color.white;
			popup_particles[ii].velocity = Vector3.zero;
		}
		
		PrepareDictionary();
		
		// Instantiate clones the material, so setting renderQueue to 3999 does not change the
		// shared asset. Every particle system drawn by this class gets the clone.
		_FontMaterial = Instantiate(_FontMaterial) as Material;
		_FontMaterial.renderQueue = 3999;
	}
	
	public void PrepareDictionary() {
		
		// Glyphs sit side by side in one strip, and each offset is the previous offset plus its
		// width. For example, '1' starts at 4 with width 3, so '2' starts at 7.
		character2letter.Add('+', CubeCharacterInfo(_FontImage,0,4));
		
		character2letter.Add('1', CubeCharacterInfo(_FontImage,4,3));
		character2letter.Add('2', CubeCharacterInfo(_FontImage,7,6));
		character2letter.Add('3', CubeCharacterInfo(_FontImage,13,6));
		character2letter.Add('4', CubeCharacterInfo(_FontImage,19,6));
		character2letter.Add('5', CubeCharacterInfo(_FontImage,25,6));
		character2letter.Add('6', CubeCharacterInfo(_FontImage,31,6));
		character2letter.Add('7', CubeCharacterInfo(_FontImage,37,6));
		character2letter.Add('8', CubeCharacterInfo(_FontImage,43,6));
		character2letter.Add('9', CubeCharacterInfo(_FontImage,49,6));
		character2letter.Add('0', CubeCharacterInfo(_FontImage,55,6));
		
		character2letter.Add('A', CubeCharacterInfo(_FontImage,61,6));
		character2letter.Add('B', CubeCharacterInfo(_FontImage,67,6));
		character2letter.Add('C', CubeCharacterInfo(_FontImage,73,6));
		character2letter.Add('D', CubeCharacterInfo(_FontImage,79,6));
		character2letter.Add('E', CubeCharacterInfo(_FontImage,85,5));
		character2letter.Add('F', CubeCharacterInfo(_FontImage,90,5));
		character2letter.Add('G', CubeCharacterInfo(_FontImage,95,6));
		character2letter.Add('H', CubeCharacterInfo(_FontImage,101,6));
		character2letter.Add('I', CubeCharacterInfo(_FontImage,107,2));
		character2letter.Add('J', CubeCharacterInfo(_FontImage,109,6));
		character2letter.Add('K', CubeCharacterInfo(_FontImage,115,5));
		character2letter.Add('L', CubeCharacterInfo(_FontImage,120,5));
		character2letter.Add('M', CubeCharacterInfo(_FontImage,125,6));
		character2letter.Add('N', CubeCharacterInfo(_FontImage,131,6));
		character2letter.Add('O', CubeCharacterInfo(_FontImage,137,6));
		character2letter.Add('P', CubeCharacterInfo(_FontImage,143,6));
		character2letter.Add('Q', CubeCharacterInfo(_FontImage,149,6));
		character2letter.Add('R', CubeCharacterInfo(_FontImage,155,6));
		character2letter.Add('S', CubeCharacterInfo(_FontImage,161,6));
		character2letter.Add('T', CubeCharacterInfo(_FontImage,167,6));
		character2letter.Add('U', CubeCharacterInfo(_FontImage,173,6));
		character2letter.Add('V', CubeCharacterInfo(_FontImage,179,6));
		character2letter.Add('W', CubeCharacterInfo(_FontImage,185,8));
		character2letter.Add('X', CubeCharacterInfo(_FontImage,193,6));
		character2letter.Add('Y', CubeCharacterInfo(_FontImage,199,6));
		character2letter.Add('Z', CubeCharacterInfo(_FontImage,205,6));
		
		character2letter.Add('^', CubeCharacterInfo(_FontImage,211,6));
		character2letter.Add(' ', CubeCharacterInfo(_FontImage,217,5));
		
		// number
		
		character2letter_numbers[0] = CubeCharacterInfo(_FontImageNumbers,0,5);
		// Digit glyphs all have width 5, so digit n starts at column 5n.
		character2letter_numbers[1] = CubeCharacterInfo(_FontImageNumbers,5,5);
		character2letter_numbers[2] = CubeCharacterInfo(_FontImageNumbers,10,5);
		character2letter_numbers[3] = CubeCharacterInfo(_FontImageNumbers,15,5);
		character2letter_numbers[4] = CubeCharacterInfo(_FontImageNumbers,20,5);
		character2letter_numbers[5] = CubeCharacterInfo(_FontImageNumbers,25,5);
		character2letter_numbers[6] = CubeCharacterInfo(_FontImageNumbers,30,5);
		character2letter_numbers[7] = CubeCharacterInfo(_FontImageNumbers,35,5);
		character2letter_numbers[8] = CubeCharacterInfo(_FontImageNumbers,40,5);
		character2letter_numbers[9] = CubeCharacterInfo(_FontImageNumbers,45,5);
	}
	
	
	/// <summary>
	/// Reads a 7-row block at the given column offset. Row ii maps to texture y = 7 - ii, so
	/// texture rows 7 down to 1 are read and row 0 never is.
	/// </summary>
	CubeCharInfo CubeCharacterInfo(Texture2D src,int offset,int width) {
		List<Vector2> list = new List<Vector2>();
		CubeCharInfo result = new CubeCharInfo();
		for(int ii=0;ii!=7;++ii) {
			for(int jj=0;jj!=width;++jj) {
				// A pixel counts as a cube when its red channel is above 0. GetPixel requires the
				// texture to be readable.
				if(src.GetPixel(jj+offset,7-ii).r > 0) {
					list.Add(new Vector2(jj,ii));
				}
			}
		}
		
		result.cubes = list.ToArray();
		result.width = width;
		return result;
	}
	
	
	/// <summary>
	/// Makes two passes: the first sums glyph widths for centering, and the second emits one
	/// particle per cube. Text advances toward -x.
	/// </summary>
	public void Generate(string text, CubeText cube_text) {
		int current_width = 0;
		int total_width = 0;
		
		float cube_size = cube_text._Size;
		
		ParticleSystem ps = cube_text.gameObject.GetComponent<ParticleSystem>();
		
		ps.GetComponent<Renderer>().material = _FontMaterial;
		
		
		for(int ii=0;ii!=text.Length;++ii) {
			if (character2letter.ContainsKey(text[ii])) {
				CubeCharInfo info = character2letter[ text[ii] ];
				total_width += info.width;
			}
		}
		total_width -= 2;
		
		List<ParticleSystem.Particle> string_pars = new List<ParticleSystem.Particle>();
		for(int ii=0;ii!=text.Length;++ii) {
			
			if (character2letter.ContainsKey(text[ii])) {
				CubeCharInfo cubes_info = character2letter[ text[ii] ];
				
				for(int jj=0;jj!=cubes_info.cubes.Length;++jj) {
					// Columns run toward -x, and rows map to z offset by 2. Example for "AB":
					// total width is 6 + 6 - 2 = 10. Column 0 of A lands at x = 5 * size, and
					// column 0 of B lands at (-6 + 5) * size = -size.
					Vector3 position = new Vector3(-( (current_width + cubes_info.cubes[jj].x)  ) * cube_size , 0.0f , (cubes_info.cubes[jj].y - 2.0f) * cube_size );
					position.x += total_width * cube_size * 0.5f;
					ParticleSystem.Particle particle = popup_particles[popup_pick_index];
					
					particle.position = position;
					particle.velocity = Vector3.zero;
					particle.startSize = cube_size * 1.0f;
					// Each cube gets its own random start lifetime between _LifeMin and _LifeMax.
					// The remaining lifetime keeps its huge preset.
					particle.startLifetime = Random.Range(cube_text._LifeMin,cube_text._LifeMax);
					string_pars.Add(particle);
					
					popup_pick_index = (popup_pick_index + 1) % popup_particles.Length;
				}
				
				current_width += cubes_info.width;
			}
		}
		
		// This replaces every particle in the system with this string's cubes.
		ps.SetParticles(string_pars.ToArray(), string_pars.Count);
	}
	
	/// <summary>
	/// Always draws nine digits with leading zeros, starting from the ones digit. Points must be
	/// non-negative, or the digit index goes negative. Digits above the ninth are dropped.
	/// </summary>
	public void PrintNumber(int	points,float size, ParticleSystem ps) {
		
		ps.GetComponent<Renderer>().material = _FontMaterial;
		
		int current_width = 0;
		int total_width = 0;
		
		// With width 5, this gives 5 * 7 + (int)2.5 = 37 columns, used to center the number.
		total_width = character2letter_numbers[0].width * 7;
		total_width += (int)(character2letter_numbers[0].width * 0.5f);
		
		Vector3 position = Vector3.zero;
		int counter = 0;
		for(int ii=0;ii!=9;++ii) {
			int number = points % 10;
			points /= 10;
			
			CubeCharInfo cubes_info = character2letter_numbers[ number ];
			
			for(int jj=0;jj!=cubes_info.cubes.Length;++jj) {
				// current_width drops by 5 per digit, so each higher digit sits further toward +x
				// and the ones digit ends up furthest toward -x.
				position.x = -( (current_width + cubes_info.cubes[jj].x) ) * size - (total_width * size * 0.5f);
				position.z = (cubes_info.cubes[jj].y - 2.0f) * size;
				number_particles[counter].position = position;
				number_particles[counter].startSize = size * 1.0f;
				number_particles[counter].remainingLifetime = 10000000000;
				number_particles[counter].startLifetime = 10000000000;
				counter=  counter+1;
			}
			
			current_width -= cubes_info.width;
			
			// After the third and sixth digits, an extra RoundToInt(5 * 0.2) = 1 column of gap
			// splits the number into groups of three.
			if (ii == 2 || ii == 5) {
				current_width -= Mathf.RoundToInt(cubes_info.width * 0.2f);
			}
		}
		
		// Only the first counter entries are shown, so leftover entries from a longer earlier
		// number stay hidden.
		ps.SetParticles(number_particles, counter);
	}
}
