/*
 * Runs one puzzle stage. Start binds tap handlers on the stage and close-up objects, and a
 * one-frame-delayed coroutine locks the item slots and quietly hands over the diary. Closing the
 * diary close-up for the first time starts texts 61 to 68 through TextUnDisp, which fade an arm
 * overlay in and back out; text 68 unlocks the controls again. Sketchbook, page and watch taps
 * swap close-up objects. The watch shows three colour circles whose indices in SolveCnt are
 * checked against AnswerInt, and solving them leads through texts 73 and 74 to ClearFead.
 */
using UnityEngine;
using System.Collections;

public class GM_St5 : GM_Base
{
	[SerializeField] GameObject[] DiaryObj;
	[SerializeField] SpriteRenderer[] Item;
	[SerializeField] Animation PictureAnim;
	/// <summary>
	/// Set on the first CurtainTap0, so PictureAnim plays only once however often the curtain is
	/// tapped.
	/// </summary>
	bool ItemFall = false;

	[SerializeField] GameObject[] SketchBookObj;
	[SerializeField] SpriteRenderer[] PageObj;

	[SerializeField] GameObject[] WatchObj;
	[SerializeField] SpriteRenderer[] CircleObj;
	[SerializeField] SpriteRenderer ClearLogo;
	[SerializeField] GameObject MapBtn;

	[SerializeField] GameObject ArmObj;
	[SerializeField] SpriteRenderer ArmUp;
	[SerializeField] SpriteRenderer ArmUpBG;
	[SerializeField] SpriteRenderer ArmUpBG500;

	[SerializeField] GameObject ShineObj;
	/// <summary>
	/// Circles step through this list by index, and its length of six is where CircleTap wraps back
	/// to index 0.
	/// </summary>
	Color[] CircleColor = new Color[]{new Color (1		, 1			, 1			, 1)	// 白
										, new Color (0.84F	, 0.13F		, 0.11F		, 1)	// 赤 
										, new Color (1		, 0.43F		, 1			, 1)	// ピンク
										, new Color (0.04F	, 0.18F		, 0.66F		, 1)	// 青
										, new Color (0		, 0			, 0			, 1)	// 黒
										, new Color (0.98F	, 0.81F		, 0			, 1)};	// 黄
	/// <summary>
	/// Current colour index of each circle. All start at 0, the first colour, and each slot matches
	/// the number passed to CircleTap.
	/// </summary>
	int[] SolveCnt = new int[3];
	/// <summary>
	/// Target index for circles 0, 1 and 2. The puzzle is solved only when all three SolveCnt
	/// entries equal these at the same time.
	/// </summary>
	int[] AnswerInt = new int[]{1, 5, 3};

	[SerializeField] Animation FenceAnime;

	/// <summary>
	/// Makes the text-61 and arm sequence run only on the first close of the diary close-up.
	/// </summary>
	bool firstflg = false;

	public override void Awake()
	{
		base.Awake ();
	}

	public override void Start ()
	{
		base.Start ();

		toolB.StageState = 3;
		toolB.StageMove (0);
		
		stage_group.GetGimmicEvent ("Fence").DownEvent = FenceTap;
		stage_group.GetGimmicEvent ("Door").DownEvent = DoorTap;
		stage_group.GetGimmicEvent ("Rock").DownEvent = RockTap;

		gimmic_item_group.GetGimmicEvent ("Diary0").DownEvent = DiaryChange;
		gimmic_item_group.GetGimmicEvent ("Diary1").DownEvent = Diary1Read;

		gimmic_item_group.GetGimmicEvent ("SketchBook0").DownEvent = SketchBookTap0;
		gimmic_item_group.GetGimmicEvent ("SketchBook1").DownEvent = SketchBookTap1;

		gimmic_item_group.GetGimmicEvent ("Page_fb").DownEvent = SletchBookPageTap;

		gimmic_item_group.GetGimmicEvent ("Watch0").DownEvent = WatchTap0;

		gimmic_item_group.GetGimmicEvent ("Circle0").DownEvent = Circle0Tap;
		gimmic_item_group.GetGimmicEvent ("Circle1").DownEvent = Circle1Tap;
		gimmic_item_group.GetGimmicEvent ("Circle2").DownEvent = Circle2Tap;

		stage_group.GetGimmicEvent ("Item0").DownEvent = ItemGet0;
		stage_group.GetGimmicEvent ("Item1").DownEvent = ItemGet1;
		gimmic_group.GetGimmicEvent ("Item2").DownEvent = ItemGet2;

		MedicineBoxUpObj[0].SetActive(true);

		StartCoroutine (_Start ());
	}

	IEnumerator _Start()
	{
		// Waits one frame so the item slots are locked after this frame's Start calls have run.
		yield return null;
		for(int i = 0 ; i < toolT.UseItemBox.Length;i++)
		{
			toolT.UseItemBox[i].GetComponent<Collider2D>().enabled = false;
		}

		// Sound effects are muted around DiaryGet so giving the diary makes no sound. Afterwards
		// the volume is set to 1, not to the level it had before.
		AudioController.GetCategory("SE").Volume = 0;
		toolT.DiaryGet ("item_diary_s",true);
		AudioController.GetCategory("SE").Volume = 1;

		toolB.UpItemCloseBtn.SetActive(false);
	}

	/// <summary>
	/// Receives the number of the text that was just closed and shows the next one, so 61 through
	/// 68 and 73 to 74 play as chains. Each test checks a different value, so at most one branch
	/// runs.
	/// </summary>
	public override void TextUnDisp(int TextNo)
	{
		if(TextNo == 61)
		{
			Singleton<NGUIManager>.Instance.TextDisp(62);
		}

		if(TextNo == 62)
		{
			Singleton<NGUIManager>.Instance.TextDisp(63);
		}

		if(TextNo == 63)
		{
			// The arm overlay from ArmDisp fades out while text 64 opens.
			StartCoroutine (ArmUnDisp());
			Singleton<NGUIManager>.Instance.TextDisp(64);
		}

		if(TextNo == 64)
		{
			Singleton<NGUIManager>.Instance.TextDisp(65);
		}

		if(TextNo == 65)
		{
			Singleton<NGUIManager>.Instance.TextDisp(66);
		}

		if(TextNo == 66)
		{
			Singleton<NGUIManager>.Instance.TextDisp(67);
		}

		if(TextNo == 67)
		{
			Singleton<NGUIManager>.Instance.TextDisp(68);
		}

		// Ends the chain by unlocking the item slots locked in _Start, along with the right and
		// map buttons.
		if(TextNo == 68)
		{
			for(int i = 0 ; i < toolT.UseItemBox.Length;i++)
			{
				toolT.UseItemBox[i].GetComponent<Collider2D>().enabled = true;
			}
			toolB.RightBtn.GetComponent<Collider2D>().enabled = true;
			toolB.RightBtn.GetComponent<UISprite>().enabled = true;
			MapBtn.GetComponent<Collider2D>().enabled = true;
		}

		if(TextNo == 73)
		{
			Singleton<NGUIManager>.Instance.TextDisp(74);
		}

		if(TextNo == 74)
		{
			StartCoroutine(ClearFead());
		}
	}

	IEnumerator ArmDisp()
	{
		AudioController.Play("アップ");
		yield return null;
		ArmObj.SetActive(true);
		// diff is measured from the level-load clock. At 0.15s alpha is 0.5 and the background is
		// 0.35. The last pass can overshoot 0.3s, and Mathf.Lerp clamps that to the end values.
		float starttime = Time.timeSinceLevelLoad;
		float diff = Time.timeSinceLevelLoad - starttime;
		var interval = 0.3F;
		while(diff <= interval)
		{
			diff = (Time.timeSinceLevelLoad - starttime);
			
			var alpha = Mathf.Lerp(0,1,diff / interval );
			var alpha1 = Mathf.Lerp(0,0.7F,diff / interval );
			
			ArmUp.SetColor (alpha);
			ArmUpBG.SetColor(alpha1);
			ArmUpBG500.SetColor(alpha);
			
			yield return null;
		}
	}

	/// <summary>
	/// Mirror of ArmDisp. It fades from 1 and 0.7 down to 0, then deactivates the overlay so it no
	/// longer covers the scene.
	/// </summary>
	IEnumerator ArmUnDisp()
	{
		AudioController.Play("アップ");
		float starttime = Time.timeSinceLevelLoad;
		float diff = Time.timeSinceLevelLoad - starttime;
		var interval = 0.3F;
		while(diff <= interval)
		{
			diff = (Time.timeSinceLevelLoad - starttime);
			
			var alpha = Mathf.Lerp(1,0,diff / interval );
			var alpha1 = Mathf.Lerp(0.7F,0,diff / interval );
			
			ArmUp.SetColor (alpha);
			ArmUpBG.SetColor(alpha1);
			ArmUpBG500.SetColor(alpha);
			
			yield return null;
		}
		ArmObj.SetActive(false);
	}

	/// <summary>
	/// Locks the map, item and close buttons. It shows the clear logo after 0.5s, brings the watch
	/// front back without its collider after another 1s, and after 0.5s more fades it out over
	/// 0.5s. Only then does it hide both arrows and show text 73.
	/// </summary>
	IEnumerator CircleTenkeyClear()
	{
		toolB.UpItemCloseBtn.SetActive(false);
		MapBtn.GetComponent<Collider2D>().enabled = false;
		for(int i = 0 ; i < toolT.UseItemBox.Length;i++)
		{
			toolT.UseItemBox[i].GetComponent<Collider2D>().enabled = false;
		}
		yield return new WaitForSeconds(0.5F);
		ClearLogo.enabled = true;
		yield return new WaitForSeconds(1F);
		WatchObj[0].SetActive(true);
		WatchObj[0].GetComponent<Collider2D>().enabled = false;
		WatchObj[1].SetActive(false);
		yield return new WaitForSeconds(0.5F);
		var watchdisplay = WatchObj[0].GetComponent<SpriteRenderer>();
		float starttime = Time.timeSinceLevelLoad;
		float diff = Time.timeSinceLevelLoad - starttime;
		var interval = 0.5F;
		while(diff <= interval)
		{
			diff = (Time.timeSinceLevelLoad - starttime);
			
			var alpha = Mathf.Lerp(1,0,diff / interval );
			watchdisplay.color = new Color(1,1,1,alpha);
			
			yield return null;
		}
		toolB.RightBtn.GetComponent<Collider2D>().enabled = false;
		toolB.RightBtn.GetComponent<UISprite>().enabled = false;
		
		toolB.LeftBtn.GetComponent<Collider2D>().enabled = false;
		toolB.LeftBtn.GetComponent<UISprite>().enabled = false;
		Singleton<NGUIManager>.Instance.TextDisp(73);
	}

	/// <summary>
	/// Advances a circle by one colour. For example, tapping at index 5 gives 6, which equals
	/// CircleColor.Length and wraps to 0. From the start, circles need 1, 5 and 3 taps to match
	/// AnswerInt.
	/// </summary>
	void CircleTap(int No)
	{
		AudioController.Play("テンキー");
		SolveCnt[No]++;
		
		if(SolveCnt[No] == CircleColor.Length)
		{
			SolveCnt[No] = 0;
		}
		
		CircleObj[No].color = CircleColor[SolveCnt[No]];
		
		int cnt = 0;
		for(int i = 0 ; i < AnswerInt.Length; i++)
		{
			if(SolveCnt[i] == AnswerInt[i])
			{
				cnt++;
			}
		}
		
		if(cnt == AnswerInt.Length)
		{
			// Turning off every circle collider keeps the solved colours from changing and stops
			// CircleTenkeyClear from starting a second time.
			for(int i = 0 ; i < CircleObj.Length; i ++)
			{
				CircleObj[i].GetComponent<Collider2D>().enabled = false;
			}
			AudioController.Play("正解");
			StartCoroutine(CircleTenkeyClear());
		}
	}
	
	public void Circle0Tap()
	{
		CircleTap(0);
	}
	
	public void Circle1Tap()
	{
		CircleTap(1);
	}
	
	public void Circle2Tap()
	{
		CircleTap(2);
	}




	void WatchTap0()
	{
		WatchObj[0].SetActive (false);
		WatchObj[1].SetActive(true);
		TextForcingClose();

		toolB.UpCloseBtn.gameObject.SetActive(false);
		toolB.UpItemCloseBtn.gameObject.SetActive(true);
	}

	/// <summary>
	/// Acts only when the selected item is item_picture_02_s. It removes that item and shows
	/// PageObj[3], and the break stops after the first match. With no such selection the tap does
	/// nothing.
	/// </summary>
	void SletchBookPageTap()
	{
		for (int i = 0; i < toolT.ItemBox.Length; i++) 
		{
			if(toolT.ItemPushFlg[i]==true && toolT.SpriteName[i]=="item_picture_02_s")
			{
				Singleton<NGUIManager>.Instance.ItemDelete("item_picture_02_s");
				PageObj[3].enabled = true;
				TextForcingClose();
				toolB.UpCloseBtn.gameObject.SetActive(false);
				toolB.UpItemCloseBtn.gameObject.SetActive(true);
				break;
			}
		}
	}

	void SketchBookTap0()
	{
		AudioController.Play("ページめくり");
		SketchBookObj[0].SetActive(false);
		SketchBookObj[1].SetActive(true);
		TextForcingClose();
		toolB.UpCloseBtn.SetActive(false);
		toolB.UpItemCloseBtn.SetActive(true);
	}

	void SketchBookTap1()
	{
		AudioController.Play("ページめくり");
		// Turning off its own collider keeps repeated taps from restarting the page animation.
		SketchBookObj[1].GetComponent<Collider2D>().enabled = false;
		PageObj[0].enabled = true;
		PageObj[2].enabled = true;
		StartCoroutine (SketchBookPageAnime ());
	}

	/// <summary>
	/// Locks the item slots and hides the close button during the flip, then fades PageObj[0] out
	/// over 0.3s. After that it enables the PageObj[2] collider and the slots and shows text 70.
	/// The close button stays hidden here.
	/// </summary>
	IEnumerator SketchBookPageAnime()
	{
		toolB.UpItemCloseBtn.SetActive(false);
		for(int i = 0 ; i < toolT.UseItemBox.Length;i++)
		{
			toolT.UseItemBox[i].GetComponent<Collider2D>().enabled = false;
		}
		yield return new WaitForSeconds(0.3F);
		float starttime = Time.timeSinceLevelLoad;
		float diff = Time.timeSinceLevelLoad - starttime;
		var interval = 0.3F;
		while(diff <= interval)
		{
			diff = (Time.timeSinceLevelLoad - starttime);
			
			var alpha = Mathf.Lerp(1,0,diff / interval );
			PageObj[0].color = new Color(1,1,1,alpha);
			
			yield return null;
		}
		PageObj[2].GetComponent<Collider2D>().enabled = true;
		for(int i = 0 ; i < toolT.UseItemBox.Length;i++)
		{
			toolT.UseItemBox[i].GetComponent<Collider2D>().enabled = true;
		}

		Singleton<NGUIManager>.Instance.TextDisp(70);
	}

	public override void CurtainTap0 ()
	{
		base.CurtainTap0 ();
		if(ItemFall == false)
		{
			ItemFall = true;
			PictureAnim.Play();
		}
	}

	public void FenceTap()
	{
		// Turning off the collider before playing keeps the fence animation and its text from
		// firing again.
		FenceAnime.GetComponent<Collider2D>().enabled = false;
		FenceAnime.Play();

		Singleton<NGUIManager>.Instance.TextDisp((int)CSVData3.Conversation.ST2_Stage1GiftBoxTap);
	}

	void DoorTap()
	{
		AudioController.Play("ドア開かない");
		Singleton<NGUIManager>.Instance.TextDisp((int)CSVData3.Conversation.Door);
	}

	void RockTap()
	{
		Singleton<NGUIManager>.Instance.TextDisp((int)CSVData3.Conversation.Pise0044);
	}

	void DiaryChange()
	{
		DiaryObj [0].SetActive (false);
		DiaryObj [1].SetActive (true);
	}

	void Diary1Read()
	{
		Singleton<NGUIManager>.Instance.DiaryPageDisp();
	}

	/// <summary>
	/// Returns each close-up to its front object when its item view closes, so reopening starts
	/// from the first state.
	/// </summary>
	public override void GimmicItemUnDisp (string Name)
	{
		if(Name == "item_diary_s")
		{
			DiaryObj [0].SetActive (true);
			DiaryObj [1].SetActive (false);
			if(firstflg == false)
			{
				firstflg = true;
				Singleton<NGUIManager>.Instance.TextDisp(61);
				StartCoroutine(ArmDisp());
			}
		}
		if(Name == "item_sketchbook_s")
		{
			SketchBookObj [0].SetActive (true);
			SketchBookObj [1].SetActive (false);
		}
		if(Name == "item_watch_s")
		{
			WatchObj [0].SetActive (true);
			WatchObj [1].SetActive (false);
		}
	}

	void ItemGet0()
	{
		// Each pickup hides its stage sprite, adds the matching inventory item and shows its text.
		Item [0].gameObject.SetActive (false);
		Singleton<NGUIManager>.Instance.ItemGet ("item_picture_02_s");
		Singleton<NGUIManager>.Instance.TextDisp(71);
	}

	void ItemGet1()
	{
		Item [1].gameObject.SetActive (false);
		Singleton<NGUIManager>.Instance.ItemGet ("item_sketchbook_s");
		Singleton<NGUIManager>.Instance.TextDisp(69);
	}

	void ItemGet2()
	{
		Item [2].gameObject.SetActive (false);
		// The watch pickup also hides its shine marker, since that marker points at an item that
		// has now been taken.
		ShineObj.SetActive(false);
		Singleton<NGUIManager>.Instance.ItemGet ("item_watch_s");
		Singleton<NGUIManager>.Instance.TextDisp(72);
	}
}
