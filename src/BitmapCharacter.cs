/// <summary>
/// One glyph of a bitmap font, as BitmapFontRenderer.ParseData reads it from a "char" line.
/// </summary>
public class BitmapCharacter {
	public int Id;
	public int X;
	public int Y;
	public int Width;
	public int Height;
	public int Xoffset;
	public int Yoffset;
	public int Xadvance;
}
