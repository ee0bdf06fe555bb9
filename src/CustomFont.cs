/*
 * Turns a font layout made of key=value tokens into a list of glyph records, with coordinates
 * divided by the texture size, and looks glyphs up by character code. ParseLayout is run from the
 * editor context menu. It fills chars and also picks the fallback glyph, so it must run before
 * FindCharacter is useful.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[ExecuteInEditMode]
public class CustomFont : MonoBehaviour {
	public List<Character> chars = new List<Character>();

	public TextAsset Layout;
	public Material material;
	public float spaceSize = 0.1f;
	public string unsupportedCharAs = "?";
	
	public Character unknownCharacter;
	float texture_width;
	float texture_height;

	[ContextMenu("Parse Layout")]
	void ParseLayout () {
		char[] delimiterChars = { ' ', '=', '\r', '\n' };
		// Splitting on spaces, '=' and line breaks puts each key directly before its value, so
		// words[i+1] is read as the value; empty entries from adjacent delimiters match no key.
		string[] words = Layout.text.Split(delimiterChars);
		chars.Clear();
		Character ch = null;
		for(int i=0; i< words.Length; i++) {
			if(words[i] == "char") {
				// A "char" token starts a new record, and the fields that follow fill it in. The
				// record is only appended when "chnl" is seen, so any field after chnl would
				// change a record that is already in the list.
				ch = new Character();
			}
			if(words[i] == "scaleW") {
				// scaleW and scaleH must appear before the char entries, since every later
				// division uses texture_width and texture_height.
				texture_width = (int.Parse(words[i+1]));
			}
			if(words[i] == "scaleH") {
				texture_height =  (int.Parse(words[i+1]));
			}
			
			if(ch != null) {
				if(words[i] == "id") {
					ch.id = int.Parse(words[i+1]);
					ch.ch = string.Empty;
					// ch becomes a one-character string holding the character whose code is the
					// id.
					ch.ch += (char)ch.id;
				}
				if(words[i] == "x") {
					// Pixels are turned into 0..1 texture units, e.g. x=64 on a 256-wide texture
					// gives 0.25.
					ch.x = int.Parse(words[i+1]) / texture_width;
				}
				if(words[i] == "y") {
					// Flipped because layout y counts down from the top while texture v counts up:
					// y=0 gives 1, and y=128 of 256 gives 0.5.
					ch.y = 1f - (int.Parse(words[i+1]) / texture_height);
				}
				if(words[i] == "width") {
					ch.u = (int.Parse(words[i+1]) / texture_width);
					ch.w = (int.Parse(words[i+1]) / texture_width * 1f);
				}
				if(words[i] == "height") {
					ch.v = (int.Parse(words[i+1]) / texture_height);
					ch.h = (int.Parse(words[i+1]) / texture_height * 1f);
				}
				if(words[i] == "xoffset") {
					// For character code 32 (space), the layout offset is replaced by spaceSize.
					if(ch.id == 32) {
						ch.offset_x = spaceSize;
					}
					else 
						ch.offset_x = int.Parse(words[i+1]) / texture_width;
				}
				if(words[i] == "yoffset") {
					ch.offset_y = int.Parse(words[i+1]) / texture_height * 1f;
				}
				if(words[i] == "xadvance") {
					ch.xadvance = int.Parse(words[i+1]) / texture_width;
				}
				if(words[i] == "chnl") {
					chars.Add(ch);
				}
			}
		}
		
		// The second pass sets unknownCharacter to the glyph whose id is the code of
		// unsupportedCharAs[0]; if several match, the last wins. The space offset is only
		// reapplied here when unsupportedCharAs is non-empty.
		if(unsupportedCharAs.Length > 0){
			int unsupportedCharAsInt = (int)unsupportedCharAs[0];
			foreach(Character ch2 in chars) {
				if(ch2.id == unsupportedCharAsInt) {
					unknownCharacter = ch2;
				}
				if(ch2.id == 32) {
					ch2.offset_x = spaceSize;
				}
			}
		}
	}
	
	/// <summary>
	/// A linear scan returns the first glyph with a matching id; otherwise it returns
	/// unknownCharacter, which stays null until ParseLayout has found a match.
	/// </summary>
	public Character FindCharacter(int val) {
		Character foundChar = unknownCharacter;
		for(int i=0; i< chars.Count; i++) {
			if(chars[i].id == val) {
				foundChar =  chars[i];
				break;
			}
		}
		return foundChar;
	}
}
