/*
 * A vertical drag bar for GM_St2 that works like St10_Slide. The bar index, taken from the last
 * character of its name (for example "Bar2" gives 2), is passed to SlideCheck, and a slide sound
 * plays while the bar is pressed.
 */
using UnityEngine;

public class St2_BarSlide : MonoBehaviour
{

	private GM_St2 st;


	private Vector3 screenPoint;
	private Vector3 offset;

	private bool BtnOn ;
	private bool BtnEnter;

	private float Xpos;

	private int no;	//0,1,2




	// Method -------------------------------------
	// Use this for initialization
	void Start ()
	{
		// STの取得
		st = GameObject.Find("GameManager").GetComponent<GM_St2>();
		// Only one character is read, so the name must end in a single digit.
		string lastchar = gameObject.name.Substring(gameObject.name.Length - 1);
		no = int.Parse(lastchar);

		// X位置の初期化
		Xpos = transform.localPosition.x;
	}

	void OnMouseEnter()
	{
		BtnEnter = true;

		st.SlideCheck(no, false);
	}

	void OnMouseExit()
	{
		BtnEnter = false;
		BtnOn = false;

		// Leaving reports true only when y is above 0.70 or below -1.00.
		if(transform.localPosition.y > 0.70f || transform.localPosition.y < -1.00f) 
			st.SlideCheck(no , true);
	}

	void OnMouseDown()
	{
		// The sound is not restarted if it is already playing, and OnMouseUp stops it.
		if(!AudioController.IsPlaying("スライド"))
			AudioController.Play("スライド");
		BtnOn = true;

		screenPoint = Camera.main.WorldToScreenPoint(transform.position);
		offset = transform.position -
			    Camera.main.ScreenToWorldPoint(
				new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPoint.z + 1f));
	}

	void OnMouseUp()
	{
		BtnOn = false;
		if(AudioController.IsPlaying("スライド"))
			AudioController.Stop("スライド");
	}

	void OnMouseDrag()
	{
		if( BtnOn && BtnEnter )
		{
			Vector3 cursorPoint = new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPoint.z);
			Vector3 cursorPosition = Camera.main.ScreenToWorldPoint(cursorPoint) + offset;
			transform.position = cursorPosition;

			// 上下がある場合は以下の方法で上下をそろえて必要に応じて取得できる
			Vector3 temp;
			temp = transform.localPosition;

			temp.x = Xpos;
			// Clamped to local y -1.44 to 1.34, with x pinned to its start value.
			temp.y = Mathf.Clamp(transform.localPosition.y, -1.44f, 1.34f);
			temp.z = -0.2f;
			
			transform.localPosition = temp;
		}
	}

}
