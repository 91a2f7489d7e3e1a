/*
 * At Awake, parses BMFont data from m_data and replaces m_myFont's glyph table with one
 * CharacterInfo per glyph.
 */
using UnityEngine;

public class MyFont : MonoBehaviour {

	public Font m_myFont;
	public TextAsset m_data;

	BMFont mbFont = new BMFont();

	void Awake () {
		BMFontReader.Load(mbFont,m_data.name, m_data.bytes);
		CharacterInfo[] a = new CharacterInfo[mbFont.glyphs.Count];
		for (int i = 0; i < mbFont.glyphs.Count; i++){
			BMGlyph bmInfo = mbFont.glyphs[i];
			CharacterInfo t = new CharacterInfo();
			t.index = bmInfo.index;			
			t.uv.x 		= 	(float)bmInfo.x/(float)mbFont.texWidth;
			// V is flipped because BMFont y counts down from the top, so uv.y is 1 - y/texHeight
			// and the height is negative.
			t.uv.y 		= 	1-(float)bmInfo.y /(float)mbFont.texHeight;
			t.uv.width 	=	(float)bmInfo.width/(float)mbFont.texWidth;
			t.uv.height = 	-1f*bmInfo.height/mbFont.texHeight;
			
			t.vert.x 		= (float)bmInfo.offsetX;
			t.vert.y 		= 0;
			t.vert.width 	= (float)bmInfo.width;
			t.vert.height 	= (float)bmInfo.height;
			
			t.width 	= bmInfo.advance ;
			a[i] = t;

		}
		
		m_myFont.characterInfo = a;
	}
}
