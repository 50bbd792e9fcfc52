/*
 * Lets the player drag this object up and down between local y -1.65 and -0.61 with x fixed, and
 * reports to GM_St10.SlideCheck as the pointer enters and leaves.
 */
using UnityEngine;

public class St10_Slide : MonoBehaviour {
	
	private GM_St10 st;
	
	private Vector3 screenPoint;
	private Vector3 offset;
	
	private bool BtnOn;
	private bool BtnEnter;
	
	private float Xpos;
	

	// Use this for initialization
	void Start ()
	{
		// STの取得
		st = GameObject.Find("GameManager").GetComponent<GM_St10>();
		
		// X位置の初期化
		Xpos = this.transform.localPosition.x;
	}
	
	void OnMouseEnter()
	{
		BtnEnter = true;
		
		st.SlideCheck(0, false);
	}
	
	void OnMouseExit()
	{
		BtnEnter = false;
		BtnOn = false;
		
		// Leaving reports true only when the slider lies outside y -1.65 to -1.60, that is, when
		// it is not resting at the bottom.
		if(this.transform.localPosition.y > -1.60f || this.transform.localPosition.y < -1.65f)
			st.SlideCheck(0, true);
	}
	
	void OnMouseDown()
	{
		BtnOn = true;

		// The offset between the object and the pointer's world point is kept, so the object does
		// not jump to the cursor when a drag starts.
		screenPoint = Camera.main.WorldToScreenPoint(this.transform.position);
		offset = this.transform.position -
			Camera.main.ScreenToWorldPoint(
				new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPoint.z + 1f));
	}
	
	void OnMouseUp()
	{
		BtnOn = false;
	}
	
	void OnMouseDrag()
	{
		// Dragging needs both press and hover. Leaving the collider clears BtnOn, so the drag
		// stops until the object is pressed again.
		if( BtnOn && BtnEnter )
		{
			Vector3 cursorPoint = new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPoint.z);
			Vector3 cursorPosition = Camera.main.ScreenToWorldPoint(cursorPoint) + offset;
			this.transform.position = cursorPosition;
			
			// Yが最低位置から動かない様にする
			Vector3 temp;
			temp = this.transform.localPosition;
			
			// The world-space move is brought back into local space with x pinned to its start
			// value, y clamped and z fixed at -0.2.
			temp.x = Xpos;
			temp.y = Mathf.Clamp(this.transform.localPosition.y, -1.65f, -0.61f);
			temp.z = -0.2f;
			
			this.transform.localPosition = temp;
		}
	}
}
