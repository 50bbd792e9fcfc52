/*
 * Replaces the UI2DSprite's image with Dispobj when Disp is called; the sprite component is
 * fetched in Start.
 */
using UnityEngine;

public class PlaceChange : MonoBehaviour {
	
	private UI2DSprite spriteobj;
	
	[SerializeField]
	private Sprite Dispobj;
	
	// Use this for initialization
	void Start () {
		spriteobj = this.gameObject.GetComponent<UI2DSprite>();
	}
	
	public void Disp()
	{
		spriteobj.sprite2D = Dispobj;
	}
}
