/*
 * Builds a mesh of textured quads, one per character of text, from a font texture and a text font
 * description whose glyph and kerning tables are static and shared by every instance. Awake and
 * ChangeMesh call ParseData only while the shared table is still null, so once it is filled every
 * renderer uses that parsed font whatever its own fontFile. Start caches the editable fields,
 * makes sure MeshFilter, MeshRenderer and a material using the font texture exist, then builds the
 * mesh. Update compares the fields with the cached copies and rebuilds through TextChanged and
 * ChangeMesh when any of them differ.
 */
using UnityEngine;
using System;
using System.Collections;

[ExecuteInEditMode]
public class BitmapFontRenderer : MonoBehaviour
{	

	/// <summary>
	/// ChangeMesh compares this value with == only: left adds no shift, middle moves each line left
	/// by half its width, right by its whole width.
	/// </summary>
	[Flags]
	public enum ALIGMENT
	{
		left =1,
		middle=2,
		right=3
	};
    /// <summary>
    /// Holds BitmapCharacter entries in font file order, and stays null until ParseData reads a
    /// non-null file.
    /// </summary>
    static ArrayList chars = null;
	
	public Texture fontTexture;
	
	public TextAsset fontFile;

    /// <summary>
    /// Maps a first character id to a Hashtable that maps a second id to its integer kerning
    /// amount.
    /// </summary>
    private static Hashtable kernings;
    /// <summary>
    /// These hold the largest glyph width and height seen, and they divide every glyph size, so a
    /// glyph maxCharWidth pixels wide becomes fontWidth units wide. ParseData never resets them, so
    /// a later parse keeps the larger of the old and new maxima.
    /// </summary>
    private static int maxCharWidth=0;
    private static int maxCharHeight=0;
    /// <summary>
    /// These come from the info line's spacing pair, and the UV rectangle of each glyph is shrunk
    /// by them on its top and left edges and moved in on its right and bottom edges.
    /// </summary>
    private static int spacingX = 0;
    private static int spacingY = 0;

	//Text of this renderer
	[Multiline]	public string text;
	
	//if greater than one, adds curret index+1*charHeight for each n+1 line
	public float lineHeight;
	//if greater than one, adds n*distance between characters
	public float fontSpacing;
	public float fontWidth = 1;

    public ALIGMENT aligment = ALIGMENT.left;
	
	MeshFilter filter;
	
	/// <summary>
	/// Update compares the public fields against these copies to decide when the mesh must be
	/// rebuilt.
	/// </summary>
	float lineHeight_;
	float fontWidth_;
	float fontSpacing_;
	string text_;
	

	void Awake()
	{
		if(chars==null)
			ParseData(fontFile);
	}
	
	void Start ()
	{
		text_ = text;
		lineHeight_ = lineHeight;
		fontWidth_ = fontWidth;
		fontSpacing_ = fontSpacing;
		
		if(gameObject.GetComponent<MeshFilter>()==null)
			gameObject.AddComponent("MeshFilter");
		if(gameObject.GetComponent<MeshRenderer>()==null)
			gameObject.AddComponent("MeshRenderer");
        
        Shader shader = Shader.Find("Mobile/Particles/Alpha Blended");
         // renderer.material gives this renderer its own material instance, and in the editor the
         // shared material slot is assigned instead.
         if (Application.isEditor)
        {
            renderer.sharedMaterial = new Material(shader);
            renderer.sharedMaterial.mainTexture = fontTexture;
        }
        else {
            renderer.material = new Material(shader);
            renderer.material.mainTexture = fontTexture;
        }
		filter = GetComponent<MeshFilter>();
		
		ChangeMesh();
	}

    /// <summary>
    /// Builds 4 vertices, 4 UVs, 4 normals and 6 indices for each character. The slot of a newline
    /// keeps zero vertices and indices, so its two triangles collapse onto vertex 0 and draw
    /// nothing.
    /// </summary>
    void ChangeMesh()
    {
        if (gameObject.GetComponent<MeshFilter>() == null)
            gameObject.AddComponent("MeshFilter");

        if (chars == null)
            ParseData(fontFile);

        if (renderer == null)
            gameObject.AddComponent("MeshRenderer");
        if (Application.isEditor && renderer.sharedMaterial==null)
        {
            Shader shader = Shader.Find("Mobile/Particles/Alpha Blended");
            renderer.sharedMaterial = new Material(shader);
            renderer.sharedMaterial.mainTexture = fontTexture;
        }

        // filter is only set in Start, so calls that run before Start reach this fallback.
        if (filter == null)
        {
            gameObject.AddComponent("MeshFilter");
            filter = GetComponent<MeshFilter>();
        }
        
        //remove mesh
        if (text.Length == 0)
        {
            filter.mesh.Clear();
            return;
        }

        //Reuses the filter's mesh
        Mesh m = filter.mesh;

        //Creates the Tris
        Vector3[] vertices = new Vector3[text.Length * 4];
        Vector2[] uv = new Vector2[text.Length * 4];
        Vector3[] normals = new Vector3[text.Length * 4];
        int[] indices = new int[text.Length * 6];

        // Width covers one line, so alignment shifts each line by its own width. For 3 full-width
        // chars, fontSpacing 0.1 and fontWidth 1: 0.3 + 3 = 3.3, and middle alignment shifts left
        // by 1.65.
        float textWidth = 0;
        int lineStart = 0;
        // A character that is not found keeps the size of the last glyph that was found, or
        // fontWidth by 1 when no glyph has been found yet.
        float charWidth = fontWidth;
        float fontHeight = 1.0f;
        float lineX = 0;
        float lineY = 0;
        // Each quad spans lineY - midX to lineY + midX, which makes it as tall as the current
        // glyph.
        float midX = fontHeight * 0.5f;

        float fontSizeX = fontTexture.width;
        float fontSizeY = fontTexture.height;

        //Fonts kerning
        int lastId = -1;
        float kerningX = 0;
        float kerningH = 0;

        //For each char in the text
        for (int i = 0; i < text.Length; ++i)
        {
            int vCount = i * 4;
            kerningX = 0;
            kerningH = 0;

            //Newline char
            if (text[i] == '\n')
            {
                // The drop is the scaled height of the last glyph plus lineHeight. For a last
                // glyph 30 px high, maxCharHeight 40, fontWidth 1 and lineHeight 0.2, the line
                // moves down 0.75 + 0.2 = 0.95.
                lineY -= (fontHeight + lineHeight);
                // The finished line is aligned by its own width, and kerning doesn't reach across.
                for (int j = lineStart; j < vCount; ++j)
                    vertices[j].x -= aligment == ALIGMENT.middle ? textWidth * 0.5f : (aligment == ALIGMENT.right ? textWidth : 0);
                // Later vertices belong to the next line, and the loop after this one aligns them.
                lineStart = vCount;
                textWidth = 0;
                lineX = 0;
                lastId = -1;
            }
            else                
            {
                //Get the character
                BitmapCharacter bt = BitmapFontRenderer.FindCharacter(text[i]);


                if (bt != null)
                {
                    //If the font is kerned, alter the x offset for these characater combinations
                    if (lastId != -1 && kernings[lastId] != null)
                    {
                        Hashtable secondIds = (Hashtable)kernings[lastId];
                        if (secondIds[bt.Id] != null)
                        {
                            // Kerning is scaled like the glyphs, by maxCharWidth.
                            // For amount -4, maxCharWidth 40 and fontWidth 1, the shift is -0.1.
                            kerningX = ((int)secondIds[bt.Id] / (float)maxCharWidth) * fontWidth;
                        }
                    }

                    //Set last character id for kerning
                    lastId = bt.Id;

                    // Space (id 32) is resized in place on the shared BitmapCharacter, so the new
                    // width and height stay in the table for every renderer.
                    if (bt.Id == 32)
                    {
                        //Resize for SPACE
                        bt.Width = bt.Xadvance;
                        bt.Height = bt.Yoffset;
                    }

                    //Get the Y off for the char
                    kerningH = (bt.Yoffset / (float)maxCharHeight)*0.5f * fontWidth;

                    //Generates the UVs coordinates!
                    float toX = (bt.X + bt.Width - spacingX) / fontSizeX;
                    // Font file y counts down from the top of the texture while UV v counts up,
                    // hence 1 minus. For y 100, height 50, a texture 1024 high and spacing 0,
                    // fromY is 0.902 and toY is 0.854.
                    float toY = 1.0f - (bt.Y + bt.Height - spacingY) / fontSizeY;
                    float fromX = (spacingX + bt.X) / fontSizeX;
                    float fromY = 1.0f - (spacingY + bt.Y) / fontSizeY;
                    // UVs follow the vertex order below: bottom-left, top-left, bottom-right,
                    // top-right.
                    uv[vCount] = new Vector2(fromX, toY);
                    uv[vCount + 1] = new Vector2(fromX, fromY);
                    uv[vCount + 2] = new Vector2(toX, toY);
                    uv[vCount + 3] = new Vector2(toX, fromY);

                    //Sets up the size of the char in the world space
                    charWidth = (bt.Width/(float)maxCharWidth)*fontWidth;
                    // Height is scaled by fontWidth too, so glyphs keep their pixel aspect only
                    // when maxCharWidth equals maxCharHeight.
                    fontHeight = (bt.Height / (float)maxCharHeight) * fontWidth; //change fontWidth to fontHeight for non symetrics chars
                    midX = fontHeight * 0.5f;
                    textWidth += charWidth + kerningX;
                }
                else
                {
                    //Char not found!
                    Debug.LogError("Character " + text[i] + " couldn't be found!!");
                    //If the char is not found, map the whole texture
                    uv[vCount] = new Vector2(0, 0);
                    // The quad still gets the last known size and advances the line like a found
                    // glyph.
                    uv[vCount + 1] = new Vector2(0, 1);
                    uv[vCount + 2] = new Vector2(1, 0);
                    uv[vCount + 3] = new Vector2(1, 1);
                }
                
                //Kerning x
                lineX += kerningX;

                //Generates the quad in the position 0,0 (rightup) and the size fontWidth,fontHeight
                vertices[vCount] = new Vector3(lineX, lineY - midX - kerningH, 0);
                vertices[vCount + 1] = new Vector3(lineX, lineY + midX - kerningH, 0);
                lineX += charWidth;
                vertices[vCount + 2] = new Vector3(lineX, lineY - midX - kerningH, 0);
                vertices[vCount + 3] = new Vector3(lineX, lineY + midX - kerningH, 0);

                //Move by the spacing
                lineX += fontSpacing;
                textWidth += fontSpacing;

                //Generates triangle indices of the quad
                int iCount = i * 6;
                // The two triangles (0,1,2) and (1,3,2) cover the quad.
                indices[iCount + 0] = vCount;
                indices[iCount + 1] = vCount + 1;
                indices[iCount + 2] = vCount + 2;
                indices[iCount + 3] = vCount + 1;
                indices[iCount + 4] = vCount + 3;
                indices[iCount + 5] = vCount + 2;

                //Generates Quads normals
                normals[vCount] = Vector3.forward;
                normals[vCount + 1] = Vector3.forward;
                normals[vCount + 2] = Vector3.forward;
                normals[vCount + 3] = Vector3.forward;
            }
        }

        // The last line has no closing newline, so it is aligned here, from lineStart to the end
        // of the array.
        if (aligment == ALIGMENT.middle)//Midle alignment , offset the necesary points
        {
            float mid = textWidth * 0.5f;
            for (int i = lineStart; i < vertices.Length; ++i)
            {
                vertices[i].x -= mid;
            }
        }
        else if (aligment == ALIGMENT.right)
        {
            for (int i = lineStart; i < vertices.Length; ++i)
            {
                vertices[i].x -= textWidth;
            }
        }

        // Clearing first drops the old triangles, so the new vertex array is assigned before
        // triangles that index into it.
        m.Clear();
        m.vertices = vertices;
        m.uv = uv;
        m.triangles = indices;
        m.normals = normals;

        // The bounds are computed again because the vertices moved, and culling relies on these
        // bounds.
        m.RecalculateBounds();
        filter.mesh = m;
        
	}
	
	void TextChanged()
	{
        ChangeMesh();
	}

	// Update is called once per frame
	void Update ()
    {
		//Workaround!!! OnValidate not called in this version of unity
		if( fontWidth!=fontWidth_ || fontSpacing!=fontSpacing_		 || lineHeight!=lineHeight_ || text !=text_)
		{
			// The copies are refreshed before the rebuild, so one change causes one rebuild.
			text_ = text;
			lineHeight_ = lineHeight;
			fontWidth_ = fontWidth;
			fontSpacing_ = fontSpacing;
			
			TextChanged();
		}
	}
	

	
	/// <summary>
	/// Does a linear search that returns the first entry whose Id equals the char code, or null.
	/// ParseData must have filled chars first, since Count is read on it.
	/// </summary>
	public static BitmapCharacter FindCharacter(char ch)
	{
		for(int i=0;i< chars.Count;i++)
		{
			if(((BitmapCharacter)chars[i]).Id == ch)
				return (BitmapCharacter)chars[i];
		}
		return null;
	}

	//Parses the font description file and stores the characters and kernings
	public static void ParseData(TextAsset fontFile)
	{
        // A null file leaves any tables that were already parsed unchanged.
        if (fontFile == null)
            return;
        
        chars = new ArrayList();
        kernings = new Hashtable();
        
        // Each line is split on whitespace into tokens, and the first token names the record type:
        // info, char or kerning.
        string[] lines = fontFile.text.Split('\n');

        //COMMON lineHeight=184 base=151 scaleW=2048 scaleH=2048 pages=1 packed=0
        //PAGE id=0 file="allfonts_00.png"

        foreach (string l in lines)
        {
            string[] kv = l.Split();

            if (kv.Length == 0) continue;

            if (String.Compare(kv[0], "info") == 0)
            {
                //Parse info, only the spacing param is used
                for (int i = 1; i < kv.Length; ++i)
                {
                    if (kv[i].StartsWith("spacing"))
                    {
                        // Substring(8) skips "spacing=", so "spacing=1,2" gives a spacingX of 1
                        // and a spacingY of 2.
                        string s = kv[i].Substring(8);
                        string[] values = s.Split(',');
                        if (values.Length == 2)
                        {
                            spacingX = int.Parse(values[0]);
                            spacingY = int.Parse(values[1]);
                        }
                    }
                }
            }
            else if (String.Compare(kv[0], "char") == 0)
            {
                //Parse character
                BitmapCharacter c = new BitmapCharacter();
                // The order of the checks matters: xoffset, yoffset and xadvance must be tested
                // before the bare x and y prefixes. Otherwise "xadvance=45" would match "x" and
                // fail to parse "dvance=45".
                for (int i = 1; i < kv.Length; ++i)
                {
                    //id=270 x=1273 y=1197 width=53 height=69 xoffset=-5 yoffset=18 xadvance=45 page=0 chnl=15
                    if (kv[i].StartsWith("id"))
                    {
                        int value = int.Parse(kv[i].Substring(3));
                        c.Id = value;
                    }
                    else if (kv[i].StartsWith("xoffset"))
                    {
                        int value = int.Parse(kv[i].Substring(8));
                        c.Xoffset = value;
                    }
                    else if (kv[i].StartsWith("yoffset"))
                    {
                        int value = int.Parse(kv[i].Substring(8));
                        c.Yoffset = value;
                    }
                    else if (kv[i].StartsWith("xadvance"))
                    {
                        int value = int.Parse(kv[i].Substring(9));
                        c.Xadvance = value;
                    }
                    else if (kv[i].StartsWith("x"))
                    {
                        int value = int.Parse(kv[i].Substring(2));
                        c.X = value;
                    }
                    else if (kv[i].StartsWith("y"))
                    {
                        int value = int.Parse(kv[i].Substring(2));
                        c.Y = value;
                    }
                    else if (kv[i].StartsWith("width"))
                    {
                        int value = int.Parse(kv[i].Substring(6));
                        c.Width = value;
                        if (value > maxCharWidth)
                            maxCharWidth = value;
                    }
                    else if (kv[i].StartsWith("height"))
                    {
                        int value = int.Parse(kv[i].Substring(7));
                        c.Height = value;
                        if (value > maxCharHeight)
                            maxCharHeight = value;
                    }
                }
                // The character is added even if some keys are missing, and those fields keep
                // their defaults.
                chars.Add(c);
            }
            else if (String.Compare(kv[0], "kerning") == 0)
            {
                //Parser for kernings
                Hashtable second = null;
                // key2 remembers the second id so the amount token can be stored under it, which
                // relies on the order first, second, amount within a line.
                int key2 = 0;
                for (int i = 1; i < kv.Length; ++i)
                {
                    //kerning first=84 second=87 amount=-4

                    if (kv[i].StartsWith("first"))
                    {
                        int value = int.Parse(kv[i].Substring(6));
                        if (kernings[value] == null)
                        {
                            second = new Hashtable();
                            // Each first id gets one inner table, and later kerning lines with the
                            // same first id reuse it.
                            kernings.Add(value, second);
                        }
                        else
                            second = (Hashtable)kernings[value];
                    }
                    else if (kv[i].StartsWith("second"))
                    {
                        int value = int.Parse(kv[i].Substring(7));
                        // Hashtable.Add throws if the same first and second pair appears twice,
                        // and the 0 here is replaced once the amount token is read.
                        second.Add(value, 0);
                        key2 = value;
                    }
                    else if (kv[i].StartsWith("amount"))
                    {
                        int value = int.Parse(kv[i].Substring(7));
                        second[key2] = value;
                    }

                }

            }

        }
        	    
	}
}
