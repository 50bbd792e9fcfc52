/*
 * Drives the lower toolbar of the map view. Arrow and Go buttons set StageState, which picks one
 * of nine tagged backgrounds to swap into the centre, and the arrows are then re-shown to match. A
 * Go jump is wrapped in a fade coroutine pair that covers the screen, moves the stage, closes open
 * gimmick, item and text views, then fades back. The other methods toggle close buttons, arrow
 * colliders and the gimmick text label, restoring the arrows through StageArrowChange when a view
 * closes.
 */
using UnityEngine;
using System.Collections;

public class NGUI_Toolbar_B : MonoBehaviour {

	[SerializeField]	private NGUI_Info	info;				// NGUI_Info.cs

	// MapTrans
	private NGUI_Text NGUI_text;													// NGUI_Text.cs
	private GameObject[] StageBG;
	private Vector3[] StageBGPos;
	private System.Collections.Generic.List<StageBg> stagebg_list = new System.Collections.Generic.List<StageBg>();
	private Vector3	TempCenterPos;
	/// <summary>
	/// Wraps one background object and caches its transform, so position reads and writes go
	/// through it.
	/// </summary>
	public class StageBg
	{
		public GameObject obj;
		private Transform cachetransform;

		public StageBg(GameObject _obj)
		{
			obj = _obj;
			cachetransform = obj.transform;
		}

		public Vector3 Position
		{
			set { cachetransform.position = value; }
			get { return this.cachetransform.position; }
		}
	}

	private UISprite FeadBG;
	private GameObject FeadCollider;

	public GameObject LeftBtn;
	public GameObject RightBtn;

	public GameObject UpCloseBtn;
	public GameObject UpItemCloseBtn;
	public GameObject TextCloseBtn;

	public UILabel 	Text;
	public int	StageState;
	public int	OldTextNo;

	void Awake()
	{
		// Find
		NGUI_text = GameObject.Find("UI Root").GetComponent<NGUI_Text>();
		StageBG				= new GameObject[9];
		StageBGPos			= new Vector3[9];
		for(int i=0; i<9; i++)
		{
			// Backgrounds are found by the tags "BG0" to "BG8", so a list index is the StageState
			// value that selects it.
			var obj = GameObject.FindGameObjectWithTag("BG" + i.ToString());
			stagebg_list.Add(new StageBg(obj));
		}
		// BG0's starting position is kept as the centre slot that the selected background is moved
		// into.
		TempCenterPos	= stagebg_list[0].Position;

		FeadCollider		= GameObject.FindGameObjectWithTag("FeadCollider");
		FeadBG				= GameObject.FindGameObjectWithTag("FeadBG").GetComponent<UISprite>();

		// ToolbarTop Y Adjustment
		gameObject.GetComponent<UIAnchor>().pixelOffset.y = 100 + PlayerPrefs.GetInt("toolpos", 0);
	}



// Method ------------------------------------------

	// 矢印ボタンを押して、ステージを表示させる。
	public void StageArrow(string vectol)
	{
		// Right goes 0 to 1 to 2 and 3 to 4, and left walks back along the same pairs, so 0-2 and
		// 3-4 form two separate rows.
		int prevstage = StageState;
		int nextstage = 0;
		if(vectol == "RightBtn")
		{
			if(prevstage == 0)
				nextstage = 1;
			if(prevstage == 1)
				nextstage = 2;
			if(prevstage == 3)
				nextstage = 4;
		}
		if(vectol == "LeftBtn")
		{
			if(prevstage == 1)
				nextstage = 0;
			if(prevstage == 2)
				nextstage = 1;
			if(prevstage == 4)
				nextstage = 3;
		}
		// "GoBtn" plus a number, such as "GoBtn6", jumps straight to stage 6, fading instead of
		// moving at once.
		if(vectol.Length >= 5 && vectol.Substring(0,5) == "GoBtn")
		{
			nextstage = int.Parse(vectol.Substring(5));
			StageState = nextstage;
			StartCoroutine( FeadIn(prevstage) );
			return;
		}
		// An arrow with no neighbour leaves nextstage at 0, so it moves to stage 0.
		StageState = nextstage;
		StageMove(prevstage);
	}


	//**
	// MapMove
	//**
	// StageMove
	public void StageMove(int prevstage)
	{
		// Both arrows are hidden first, so StageArrowChange only has to turn on the ones the new
		// state allows.
		if(LeftBtn.activeSelf)
		{
			LeftBtn.SetActive(false);
		}
		if(RightBtn.activeSelf)
		{
			RightBtn.SetActive(false);
		}
		StageArrowChange();

		// Swap: the old background takes the new one's place and the new one goes to the centre.
		// For example, going from 0 to 1 moves BG0 to BG1's old spot and BG1 to the centre; when
		// prevstage equals StageState, that background simply ends at the centre.
		stagebg_list[prevstage].Position 	= stagebg_list[StageState].Position;
		stagebg_list[StageState].Position	= TempCenterPos;
	}

	// ArrowVisibleChange
	public void StageArrowChange()
	{
		// States with no case, such as 5 to 8 reached through a Go button, leave both arrows
		// hidden.
		switch (StageState)
		{
		case 0 :
			RightBtn.SetActive(true);
			break;

		case 1 :
			LeftBtn.SetActive(true);
			RightBtn.SetActive(true);
			break;

		case 2 :
			LeftBtn.SetActive(true);
			break;

		case 3 :
			RightBtn.SetActive(true);
			break;

		case 4 :
			LeftBtn.SetActive(true);
			break;
		}
	}




//*
// FeadIn
//*
// Call on StageChange Start
// FeadIn Method
	public IEnumerator FeadIn(int PrevStageState)
	{
		// The collider and the fade sprite stay active until FeadOut finishes.
		FeadCollider.SetActive(true);
		FeadBG.SetActive(true);

		float starttime = Time.timeSinceLevelLoad;
		float diff = Time.timeSinceLevelLoad - starttime;
		float interval = 0.3f;

		// Alpha follows elapsed time; for example, 0.15 s of 0.3 s gives 0.5. The loop runs once
		// more after diff passes the interval, and Lerp clamps its factor, so the last alpha set
		// is 1.
		while(diff <= interval)
		{
			diff = Time.timeSinceLevelLoad - starttime;
			float alpha = Mathf.Lerp(0f, 1f, diff / interval);
			FeadBG.SetColor(alpha);
			yield return null;
		}


		// The stage swap and the closing of views happen while the fade sprite is fully opaque.
		StageMove(PrevStageState);

		// Each gimmick or item view that GM_Base holds a non-empty name for has that name cleared
		// and its view closed.
		if( Singleton<GM_Base>.Instance.GimmicName != string.Empty )
		{
			Singleton<GM_Base>.Instance.GimmicName = string.Empty;
			Singleton<NGUIManager>.Instance.GimmicUnDisp2();
		}
		if( Singleton<GM_Base>.Instance.GimmicItemName != string.Empty )
		{
			Singleton<GM_Base>.Instance.GimmicItemName = string.Empty;
			Singleton<NGUIManager>.Instance.GimmicItemUnDisp2();
		}

		// GimmicText
		if(Text.gameObject.activeSelf)
			TextUnDisp();

		// LineClose
		info.LineClosePush();

		// MapButtonClose
		info.MapBtnPush(false);

		// FeadOut runs as its own coroutine, and this one ends right after starting it.
		StartCoroutine(FeadOut());
	}

// FeadOut Method
	public IEnumerator FeadOut()
	{

		// One frame passes before timing starts, so the fade-out is measured from the next frame.
		yield return null;
		float starttime = Time.timeSinceLevelLoad;
		float diff = Time.timeSinceLevelLoad - starttime;
		float interval = 0.8f;

		// Same shape as the fade-in but from 1 to 0 over 0.8 s; for example, 0.4 s gives 0.5.
		while(diff <= interval)
		{
			diff = Time.timeSinceLevelLoad - starttime;
			float alpha = Mathf.Lerp(1f, 0f, diff / interval);
			FeadBG.SetColor(alpha);
			yield return null;
		}
		FeadCollider.SetActive(false);
		FeadBG.SetActive(false);

	}


//*
// Collider
//*
	// Arrow
	public void ArrowBtnColliderOn()
	{
		LeftBtn.collider2D.enabled = true;
		RightBtn.collider2D.enabled = true;
	}
	public void ArrowBtnColliderOff()
	{
		LeftBtn.collider2D.enabled = false;
		RightBtn.collider2D.enabled = false;
	}
	// UpCloseButton
	public void UpCloseBtnColliderOn()
	{
		UpCloseBtn.collider2D.enabled = true;
	}
	public void UpCloseBtnColliderOff()
	{
		UpCloseBtn.collider2D.enabled = false;
	}
	public void UpItemCloseBtnColliderOn()
	{
		UpItemCloseBtn.collider2D.enabled = true;
	}
	public void UpItemCloseBtnColliderOff()
	{
		UpItemCloseBtn.collider2D.enabled = false;
	}




//*
// ギミック関係
//*
	public void GimmicDisp()
	{
		// The arrows are hidden while a gimmick is shown. The close button appears only when no
		// text is shown, because TextDisp hides it.
		LeftBtn.SetActive(false);
		RightBtn.SetActive(false);
		if(!Text.gameObject.activeSelf)
			UpCloseBtn.SetActive(true);
		else
			UpCloseBtn.SetActive(false);
	}

	public void GimmicUnDisp()
	{
		// Closing restores the arrows that fit the current StageState.
		StageArrowChange();
		UpCloseBtn.SetActive(false);
	}

	public void GimmicItemDisp()
	{
		// An item view replaces any open text: the label, its close button and NGUIManager's
		// TextCollider are all turned off.
		LeftBtn.SetActive(false);
		RightBtn.SetActive(false);
		UpItemCloseBtn.SetActive(true);
		// Text disp == true
		if(Text.gameObject.activeSelf)
		{
			Text.gameObject.SetActive(false);
			TextCloseBtn.SetActive(false);
			Singleton<NGUIManager>.Instance.TextCollider.SetActive(false);
		}
	}

	public void GimmicItemUnDisp()
	{
		StageArrowChange();
		UpItemCloseBtn.SetActive(false);
	}

	// Gimmic Text
	public void TextDisp(int TextNo)
	{
		LeftBtn.SetActive(false);
		RightBtn.SetActive(false);
		// Opening text hides the gimmick and item close buttons, so only the text close button is
		// left.
		Text.text	= NGUI_text.Line(TextNo);
		Text.gameObject.SetActive(true);
		TextCloseBtn.SetActive(true);

		if(UpCloseBtn.activeSelf)
			UpCloseBtn.SetActive(false);
		if(UpItemCloseBtn.activeSelf)
			UpItemCloseBtn.SetActive(false);

		// Kept so that TextUnDisp can tell GM_Base which text was closed.
		OldTextNo = TextNo;
	}

	public void TextUnDisp()
	{
		StageArrowChange();
		Text.gameObject.SetActive(false);
		Singleton<NGUIManager>.Instance.TextCollider.SetActive(false);
		TextCloseBtn.SetActive(false);
		Singleton<GM_Base>.Instance.TextUnDisp(OldTextNo);	// GM_Base.cs
	}



}
