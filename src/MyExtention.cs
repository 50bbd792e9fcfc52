using UnityEngine;

/// <summary>
/// Shortcuts for sprite renderers: show or hide the sprite's object, and set its alpha keeping its colour.
/// </summary>
public static class MyExtention
{
	public static void SetActive(this SpriteRenderer sprite, bool active)
	{
		sprite.gameObject.SetActive(active);
	}

	public static void SetColor(this SpriteRenderer sprite, float alpha)
	{
		Color color = sprite.color;
		sprite.color = new Color(color.r, color.g, color.b, alpha);
	}
}
