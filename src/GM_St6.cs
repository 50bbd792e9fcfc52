/*
 * Runs one escape stage. Start hooks tap handlers onto named gimmicks and keeps item slots
 * unclickable until texts 75 and then 76 have closed. Items are combined in order: item_metz_s
 * opens the green bottle's cap, the opened bottle used on the first chart fades in the liquid and
 * gives the second chart, and a four-digit dial checked by the OK button opens a drawer. Picking
 * up Item3 and Item4 sets both ClearFlg entries, and closing text 86 then starts ClearFead. The
 * btnpush flag is shared by TenkeyTap and TenkeyClearCheck, so only one of them runs at a time.
 */
using System.Collections;
using UnityEngine;

public class GM_St6 : GM_Base {
	[SerializeField]
	private GameObject[]		DiaryObj;					//日記
	[SerializeField]
	private SpriteRenderer[]	Item;						//ゲットアイテムObj
	[SerializeField]
	private GameObject			GreenBottleCapObj;			//瓶のフタ
	/// <summary>
	/// Set only by GreenBottleCapObjTap; KaruteTap needs it together with the green bottle being
	/// the selected item.
	/// </summary>
	private bool CapRemove = false;							//フタ開いた

	[SerializeField]
	private GameObject KaruteObj;							//カルテアップObj
	[SerializeField]
	private SpriteRenderer LiguidObj;						//液体表示Obj
	[SerializeField]
	private GameObject TenkeyOkBtn;							//テンキーOKボタン

	//テンキー用
	[SerializeField]
	private SpriteRenderer[]	TenkeyBtn;						//テンキーObj
	[SerializeField]
	private tk2dSprite[]		Number;							//数値表示Obj
	[SerializeField]
	private GameObject[]		Lamp;							//クリア確認Obj
	[SerializeField]
	private GameObject[]		Shelf1DrawerObj;				//引き出しObj
	[SerializeField]
	private GameObject DrawerTenkeyObj;							//開いた引き出しのテンキー
	[SerializeField]												//ツールにある地図ボタン

	private GameObject MapBtn;
	[SerializeField]
	private GameObject GItem1;
	[SerializeField]
	private GameObject GItem2;

	[SerializeField]
	Animation FenceAnime;

	//ゲット・クリアフラグ
	bool[]						ClearFlg			= {	false,
														false,
														};
	
	//暗証番号
	int[]						SolveCnt			= {	0, 0, 0, 0, };
	/// <summary>
	/// TenkeyClearCheck compares SolveCnt with this array position by position, so both must hold
	/// the same number of digits.
	/// </summary>
	int[]						AnswerInt			= {	8, 1, 7, 2 };

	//リピートフラグ
	bool btnpush = false;

	public override void Awake()
	{
		base.Awake();
	}

	// Use this for initialization
	public override void Start () 
	{
		base.Start();

		toolT.DiaryGet("item_diary_s", false);								// ゲーム開始時の日記表示の変更
		// StageState is set before StageMove(0), so the transition runs for this stage.
		toolB.StageState = 5;
		toolB.StageMove(0);													//	ステージ遷移イベント実行
		toolB.RightBtn.SetActive(false); 									// ツール画面では動かすことは移動がここでのみ行うので次遷移矢印をここで消す
		toolB.LeftBtn.SetActive(false); 									// ツール画面では動かすことは移動がここでのみ行うので前遷移矢印をここで消す

		stage_group.GetGimmicEvent("Fence").DownEvent  = FenceTap;			//鉄柵
		stage_group.GetGimmicEvent("Door").DownEvent  = DoorTap;			//ドア
		stage_group.GetGimmicEvent("Rock").DownEvent  = RockTap;			//大岩
		gimmic_item_group.GetGimmicEvent("Diary0").DownEvent  = DiaryChange;	//日記
		gimmic_item_group.GetGimmicEvent("Diary1").DownEvent  = Diary1Read;	//日記1読む

		stage_group.GetGimmicEvent("Item0").DownEvent  = ItemGet0;			//アイテム緑の瓶ゲット
		gimmic_group.GetGimmicEvent("Item1").DownEvent  = ItemGet1;			//アイテム瓶のフタ
		gimmic_group.GetGimmicEvent("Item2").DownEvent  = ItemGet2;			//アイテムカルテ1ゲット
		gimmic_group.GetGimmicEvent("Item3").DownEvent  = ItemGet3;			//アイテム金具ゲット
		gimmic_group.GetGimmicEvent("Item4").DownEvent  = ItemGet4;			//アイテムカルテ2ゲット

		gimmic_item_group.GetGimmicEvent("GreenBottleCap").DownEvent = GreenBottleCapObjTap;	//瓶のフタ使う
		gimmic_item_group.GetGimmicEvent("Karute0").DownEvent  = KaruteTap;					//カルテ2開く

		gimmic_group.GetGimmicEvent("DrawerTenkey").DownEvent = DrawerTenkeyUp;				//テンキーイベント

		// Builds the names TenkeyBtn0 to TenkeyBtn7: handlers 0 to 3 raise dials 0 to 3 and
		// handlers 4 to 7 lower them, matching the index order that TenkeyTap expects in
		// TenkeyBtn.
		int BtnNum = 0;
		gimmic_group.GetGimmicEvent("TenkeyBtn" + BtnNum).DownEvent = TenkeyTap0; ++BtnNum;
		gimmic_group.GetGimmicEvent("TenkeyBtn" + BtnNum).DownEvent = TenkeyTap1; ++BtnNum;
		gimmic_group.GetGimmicEvent("TenkeyBtn" + BtnNum).DownEvent = TenkeyTap2; ++BtnNum;
		gimmic_group.GetGimmicEvent("TenkeyBtn" + BtnNum).DownEvent = TenkeyTap3; ++BtnNum;
		gimmic_group.GetGimmicEvent("TenkeyBtn" + BtnNum).DownEvent = TenkeyTap4; ++BtnNum;
		gimmic_group.GetGimmicEvent("TenkeyBtn" + BtnNum).DownEvent = TenkeyTap5; ++BtnNum;
		gimmic_group.GetGimmicEvent("TenkeyBtn" + BtnNum).DownEvent = TenkeyTap6; ++BtnNum;
		gimmic_group.GetGimmicEvent("TenkeyBtn" + BtnNum).DownEvent = TenkeyTap7; ++BtnNum;

		gimmic_group.GetGimmicEvent("TenkeyOkBtn").DownEvent = TenkeyOkBtnTap;

		MedicineBoxUpObj [0].SetActive(true);
		
		//ツール画面の中のクリックをOFF
		for(int i = 0; i < toolT.UseItemBox.Length; ++i){ toolT.UseItemBox[i].collider2D.enabled = false; }
	}

	//オープニング後のダイアログ表示
	public override void StartFeadEnd()
	{
		// Only starts the narration chain; TextUnDisp opens 76 when 75 closes.
		Singleton<NGUIManager>.Instance.TextDisp(75); 
	}

	/// <summary>
	/// Acts on which text was just closed, so each step of the narration and clear sequence waits
	/// for the player to dismiss the text before it.
	/// </summary>
	public override void TextUnDisp(int TextNo)
	{
		//	オープニング終了後にナレーション表示
		if( TextNo == 75 ) { Singleton<NGUIManager>.Instance.TextDisp(76); }

		//	上記のテキストが閉じたら操作UIの操作解除
		if( TextNo == 76 )
		{
			// Undoes the lock set at the end of Start, once the opening narration has finished.
			for(int i = 0; i < toolT.UseItemBox.Length; ++i){ toolT.UseItemBox[i].collider2D.enabled = true; }
			
			toolB.RightBtn.collider2D.enabled = true;
			toolB.RightBtn.GetComponent<UISprite>().enabled = true;
			toolB.LeftBtn.collider2D.enabled = true;
			toolB.LeftBtn.GetComponent<UISprite>().enabled = true;
			MapBtn.collider2D.enabled = true;
		}

		// 暗証番号「引き出しが開けられる」ナレ後処理
		if( TextNo == 84 || TextNo == 85 )
		{
			// Whichever of texts 84 and 85 closes after both items are held starts the clear text
			// 86; the arrow buttons are hidden so the player cannot leave during it.
			if(ClearFlg[0] && ClearFlg[1])
			{
				GimmicName = "";
				Singleton<NGUIManager>.Instance.TextDisp(86);
				
				toolB.LeftBtn.collider2D.enabled = false;
				toolB.RightBtn.collider2D.enabled = false;
				toolB.LeftBtn.GetComponent<UISprite>().enabled = false;
				toolB.RightBtn.GetComponent<UISprite>().enabled = false;
				Singleton<NGUIManager>.Instance.GimmicUnDisp2();
			}
		}

		// クリア演出
		if( TextNo == 86 )
		{
			// Closing text 86 is the last step before the stage-clear fade.
			StartCoroutine(ClearFead());
		}
	}

	/// <summary>
	/// Blocks the close button, the item slots and the drawers, waits 0.5 s, closes the dial view,
	/// waits again, then re-enables the drawers and sends ButtonDown to the first one so it opens
	/// as if tapped.
	/// </summary>
	IEnumerator DrawerTenkeyClear()
	{
		toolB.UpCloseBtn.SetActive(false);
		for(int i = 0; i < toolT.UseItemBox.Length; ++i){ toolT.UseItemBox[i].collider2D.enabled = false; }
		for(int i = 0; i < Shelf1DrawerObj.Length; ++i){ Shelf1DrawerObj[i].collider2D.enabled = false; }

		yield return new WaitForSeconds(0.5f);
		Singleton<NGUIManager>.Instance.GimmicUnDisp();

		toolB.UpCloseBtn.SetActive(false);
		yield return new WaitForSeconds(0.5f);

		for(int i = 0; i < Shelf1DrawerObj.Length; ++i){ Shelf1DrawerObj[i].collider2D.enabled = true; }
		Shelf1DrawerObj[0].SendMessage("ButtonDown");
		toolB.UpCloseBtn.SetActive(true);
		for(int i = 0; i < toolT.UseItemBox.Length; ++i){ toolT.UseItemBox[i].collider2D.enabled = true; }
	}
	
	IEnumerator TenkeyClearCheck()
	{
		// Stops a second check or dial tap from starting while one is already running.
		if (!btnpush) { btnpush = true; } else { yield break; }
		AudioController.Play("テンキー");

		// Counts matching positions; the dials 8,1,7,2 give clearnum 4, equal to AnswerInt.Length,
		// while any other setting falls short.
		int clearnum = 0;
		for (int i = 0; i < AnswerInt.Length; i++)
		{
			if(SolveCnt[i] == AnswerInt[i])
			{
				clearnum++;
			}
		}
		if (clearnum == AnswerInt.Length)
		{
			// On success btnpush is never reset, so every later dial or OK tap stops at its guard
			// and the dial stays locked.
			DrawerTenkeyObj.collider2D.enabled = false;
			Lamp[0].SetActive(false);
			Lamp[1].SetActive(true);
			TenkeyOkBtn.collider2D.enabled = false;
			for(int i = 0; i < TenkeyBtn.Length; ++i){ TenkeyBtn[i].collider2D.enabled = false; }

			AudioController.Play("正解");

			StartCoroutine(DrawerTenkeyClear());
		}
		else
		{
			Singleton<NGUIManager>.Instance.TextDisp((int)CSVData3.Conversation.TenkeyDifferent);		//	不正解ダイアログ
			// Reset only on a wrong answer, so the player can try again.
			btnpush = false;
		}
	}
	
	void TenkeyOkBtnTap()
	{
		StartCoroutine(TenkeyClearCheck());
	}

	/// <summary>
	/// No is the dial index 0 to 3 and Place is "T" to raise or "B" to lower it; btnno maps this to
	/// the TenkeyBtn index, for example dial 2 lowered is button 6.
	/// </summary>
	IEnumerator TenkeyTap(int No, string Place)
	{
		if (!btnpush) { btnpush = true; } else { yield break; }
		AudioController.Play("テンキー");

		//テンキーの0〜3が上の数、4〜7が下の数
		int btnno = No;
		if(Place == "B") { btnno = No + 4; }
		for(int i = 0; i < TenkeyBtn.Length; ++i)
		{
			// Every button except the one tapped is unclickable during the 0.15 s wait.
			if(i != btnno) { TenkeyBtn[i].collider2D.enabled = false; }
		}
		TextForcingClose();
		if(Place == "T") { SolveCnt[No]++; }
		if(Place == "B") { SolveCnt[No]--; }
		// Digits wrap around: 9 raised becomes 10 and then 0, and 0 lowered becomes -1 and then 9.
		if(SolveCnt[No] == 10) { SolveCnt[No] = 0; }
		if(SolveCnt[No] == -1) { SolveCnt[No] = 9; }
		// The digit's text is used as the sprite name, so the sprite collection needs sprites
		// named 0 to 9.
		Number[No].SetSprite(SolveCnt[No].ToString());
		yield return new WaitForSeconds(0.15f);
		btnpush = false;
		for(int i = 0; i < TenkeyBtn.Length; ++i) { TenkeyBtn[i].collider2D.enabled = true; }
	}

	void TenkeyTap0() { StartCoroutine(TenkeyTap(0, "T")); }
	void TenkeyTap1() { StartCoroutine(TenkeyTap(1, "T")); }
	void TenkeyTap2() { StartCoroutine(TenkeyTap(2, "T")); }
	void TenkeyTap3() { StartCoroutine(TenkeyTap(3, "T")); }
	void TenkeyTap4() { StartCoroutine(TenkeyTap(0, "B")); }
	void TenkeyTap5() { StartCoroutine(TenkeyTap(1, "B")); }
	void TenkeyTap6() { StartCoroutine(TenkeyTap(2, "B")); }
	void TenkeyTap7() { StartCoroutine(TenkeyTap(3, "B")); }
	
	void DrawerTenkeyUp()
	{
	}

	/// <summary>
	/// Uses up the first chart and the green bottle, then fades the liquid's alpha from 0 to 1 over
	/// one second of level time; Lerp clamps, so a final frame with diff past 1.0 still gives alpha
	/// 1. Only after that does it give the second chart and text 83.
	/// </summary>
	IEnumerator LiguidObjDisp()
	{
		Singleton<NGUIManager>.Instance.ItemDelete("item_karte_01_s");
		Singleton<NGUIManager>.Instance.ItemDelete("item_green_bottle_s");
		toolB.UpItemCloseBtn.SetActive(false);
		MapBtn.collider2D.enabled = false;
		for(int i = 0; i < toolT.UseItemBox.Length; ++i){ toolT.UseItemBox[i].collider2D.enabled = false; }

		float starttime = Time.timeSinceLevelLoad;
		float diff = Time.timeSinceLevelLoad - starttime;
		float interval = 1.0f;
		while(diff <= interval)
		{
			diff = Time.timeSinceLevelLoad - starttime;
			float alpha = Mathf.Lerp(0.0f, 1.0f, diff / interval); 							// diffが増加
			LiguidObj.color = new Color(1.0f, 1.0f, 1.0f, alpha);
			yield return null;
		}

		MapBtn.collider2D.enabled = true;
		for(int i = 0; i < toolT.UseItemBox.Length; ++i){ toolT.UseItemBox[i].collider2D.enabled = true; }
		Singleton<NGUIManager>.Instance.ItemGet("item_karte_02_s");
		Singleton<NGUIManager>.Instance.TextDisp(83);
	}

	/// <summary>
	/// Looks for a selected slot (ItemPushFlg) whose sprite is the green bottle; that alone is not
	/// enough, as the cap must also be off.
	/// </summary>
	void KaruteTap()
	{
		bool GreenBottleUseFlg = false;
		for(int i = 0; i < toolT.ItemBox.Length; ++i)
		{
			if(toolT.ItemPushFlg[i] && toolT.SpriteName[i] == "item_green_bottle_s" ) { GreenBottleUseFlg = true; }
		}
		if(GreenBottleUseFlg && CapRemove)
		{
			StartCoroutine(LiguidObjDisp());
		}
		else
		{
			Singleton<NGUIManager>.Instance.TextDisp(81); //瓶のフタを開けていなかったらナレ
		}
	}

	//瓶のフタ開き演出
	void GreenBottleCapObjTap()
	{
		// Works like KaruteTap: the cap opens only while a selected slot holds item_metz_s, which
		// is used up.
		bool MetzItemUseFlg = false;

		for(int i = 0; i < toolT.ItemBox.Length; ++i)
		{
			if(toolT.ItemPushFlg[i] && toolT.SpriteName[i] == "item_metz_s" ) { MetzItemUseFlg = true; }
		}

		if(MetzItemUseFlg)
		{
			AudioController.Play("瓶のフタ");
			Singleton<NGUIManager>.Instance.ItemDelete("item_metz_s");
			GreenBottleCapObj.SetActive(false);
			CapRemove = true;
			Singleton<NGUIManager>.Instance.TextDisp(82);
		}
		else
		{
			Singleton<NGUIManager>.Instance.TextDisp(80);
		}
	}
	
	public void FenceTap()
	{
		// Turning the collider off first means the fence animation and its text can only be
		// triggered once.
		FenceAnime.collider2D.enabled = false;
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

	/// <summary>
	/// Swaps the diary's front object for its open page; GimmicItemUnDisp swaps them back when the
	/// diary closes.
	/// </summary>
	void DiaryChange()
	{
		AudioController.Play("ページめくり");
		DiaryObj[0].SetActive(false);
		DiaryObj[1].SetActive(true);
	}

	void Diary1Read()
	{
		AudioController.Play("ページめくり");
		Singleton<NGUIManager>.Instance.DiaryPageDisp();
	}
	
	public override void GimmicItemDisp(string Name)
	{
		GimmicItemName = Name;
		// Reopening the second chart shows text 83 again, the same text given when it was first
		// obtained.
		if(Name == "item_karte_02_s") { Singleton<NGUIManager>.Instance.TextDisp(83); }
	}

	public override void GimmicItemUnDisp(string Name)
	{
		if(Name == "item_diary_s")
		{
			DiaryObj[0].SetActive(true);
			DiaryObj[1].SetActive(false);
		}
	}

	void ItemGet0()
	{
		Item[0].gameObject.SetActive(false);
		Singleton<NGUIManager>.Instance.ItemGet("item_green_bottle_s");
		Singleton<NGUIManager>.Instance.TextDisp(77);
	}

	void ItemGet1()
	{
		Item[1].gameObject.SetActive(false);
		GItem1.SetActive(false);
		Singleton<NGUIManager>.Instance.ItemGet("item_metz_s");
		Singleton<NGUIManager>.Instance.TextDisp(78);
	}

	void ItemGet2()
	{
		Item[2].gameObject.SetActive(false);
		GItem2.SetActive(false);
		Singleton<NGUIManager>.Instance.ItemGet("item_karte_01_s");
		Singleton<NGUIManager>.Instance.TextDisp(79);
	}

	/// <summary>
	/// ItemGet3 and ItemGet4 each set their own flag. Whichever runs second finds both set and
	/// locks the item slots and the map, ahead of the clear sequence that starts when text 84 or 85
	/// closes.
	/// </summary>
	void ItemGet3()
	{
		AudioController.Play("アイテムゲット");
		Item[3].gameObject.SetActive(false);
		ClearFlg[0] = true;
		if(ClearFlg[0] && ClearFlg[1] )
		{
			for(int i = 0; i < toolT.UseItemBox.Length; ++i) { toolT.UseItemBox[i].collider2D.enabled = false; }
			MapBtn.collider2D.enabled = false;
		}
		Singleton<NGUIManager>.Instance.TextDisp(84);
	}

	void ItemGet4()
	{
		AudioController.Play("アイテムゲット");
		Item[4].gameObject.SetActive(false);
		ClearFlg[1] = true;
		if(ClearFlg[0] && ClearFlg[1] )
		{
			for(int i = 0; i < toolT.UseItemBox.Length; ++i) { toolT.UseItemBox[i].collider2D.enabled = false; }
			MapBtn.collider2D.enabled = false;
		}
		Singleton<NGUIManager>.Instance.TextDisp(85);
	}

}
