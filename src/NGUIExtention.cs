using UnityEngine;

/// <summary>
/// Shortcuts for NGUI sprites: show or hide the sprite's object, and set its alpha keeping its colour.
/// </summary>
public static class NGUIExtention
{
	public static void SetActive(this UISprite sprite, bool active)
	{
		sprite.gameObject.SetActive(active);
	}

	public static void SetColor(this UISprite sprite, float alpha)
	{
		Color color = sprite.color;
		sprite.color = new Color(color.r, color.g, color.b, alpha);
	}
}
