using UnityEngine;

public class ShadowAndOutline
{
	/// <summary>
	/// Draws the text offset by size in the eight directions in outColor, faded by fade, then the
	/// text itself in inColor.
	/// </summary>
	public static void DrawOutline(Rect position, string text, GUIStyle style, Color outColor, Color inColor, float size, int fontSize, float fade)
	{
		style.fontSize = fontSize;
		outColor.a *= 1f - fade;
		style.normal.textColor = outColor;
		for (int x = -1; x <= 1; x++)
		{
			for (int y = -1; y <= 1; y++)
			{
				if (x != 0 || y != 0)
				{
					GUI.Label(new Rect(position.x + x * size, position.y + y * size, position.width, position.height), text, style);
				}
			}
		}
		style.normal.textColor = inColor;
		GUI.Label(position, text, style);
	}
}
