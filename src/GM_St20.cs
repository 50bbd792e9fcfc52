/*
 * Runs one puzzle stage: Start wires each tappable object to a handler, restores the lever and
 * radio-dial state from PlayerPrefs, and locks the item slots until the opening texts close. A
 * three-column kana keypad opens the manhole, and its fade then makes the final item tappable. A
 * five-digit radio dial plus the lever arm the microphone. Tapping the microphone starts a chain
 * of texts. The order matters: if that chain finishes before the final item is taken, the ending
 * is saved as "True", otherwise as "Bad".
 */
using UnityEngine;
using System.Collections;

public class GM_St20 : GM_Base {
	//日記
	[SerializeField]
	private GameObject[] DiaryObj;

	[SerializeField]
	private SpriteRenderer[] Item;

	//ひびオブジェクト
	[SerializeField]
	private GameObject[] CrackObj;

	//ひび上オブジェクト
	[SerializeField]
	private GameObject[] CrackUpObj;

	//マンホールテンキーオブジェクト
	[SerializeField]
	private SpriteRenderer ManholeTenkeyObj;
	/// <summary>
	/// Set only when text 258 closes, which is the end of the radio text chain. It is read when
	/// text 232 closes to choose which ending value is saved.
	/// </summary>
	private bool AllClear = false;	//エンディング用フラグ

	[SerializeField]
	private GameObject TenkeyOkBtn;

	//テンキー
	[SerializeField]
	private SpriteRenderer[] TenkeyBtn;

	//そのほか
	private int[] SolveCnt = new int[3];
	[SerializeField]
	private tk2dSprite[] Number;
	/// <summary>
	/// Target TenkeyString index per column. All three must match when OK is tapped.
	/// </summary>
	private int[] AnswerInt = new int[3] { 1, 8, 3 };
	private string[] TenkeyString = new string[10] { "き", "い", "こ", "ち", "す", "し", "ね", "ぷ", "の", "ら" };

	/// <summary>
	/// Shared input lock for TenkeyTap and TenkeyClearCheck, so overlapping taps are ignored while
	/// one is running.
	/// </summary>
	private bool btnpush = false;

	//クリアランプ
	[SerializeField]
	private GameObject[] Lamp;

	//マップボタン
	[SerializeField]
	private GameObject MapBtn;

	//ラジオ関連
	private bool radiobtnpush = false;
	/// <summary>
	/// True only while all five radio digits equal RadioAnswerInt. Together with leverflg it gates
	/// MicTap and picks the lamp state.
	/// </summary>
	private bool radiotenkeyok = false;
	[SerializeField]
	private GameObject RadioObj;

	[SerializeField]
	private GameObject[] LeverObj;
	[SerializeField]
	private GameObject[] RadioDisplayObj;

	[SerializeField]
	private GameObject[] RadioMicLamp;

	[SerializeField]
	private GameObject Mic;

	[SerializeField]
	private SpriteRenderer[] RadioBtn;
	[SerializeField]
	private tk2dSprite[] RagioNumber;

	/// <summary>
	/// Radio digits, each 0..9. The sprite for a digit is looked up by its decimal string, so "0"
	/// to "9" must exist as sprite names.
	/// </summary>
	private int[] RadioSolveCnt = new int[5];
	private int[] RadioAnswerInt = new int[5] { 5, 1, 8, 2, 9 };

	[SerializeField]
	private GameObject[] SwicthLamp;

	/// <summary>
	/// Lever on/off. If no saved value exists, this default of true is kept and the lever objects
	/// are left as placed in the scene.
	/// </summary>
	private bool leverflg = true;

	[SerializeField]
	private GameObject Shine;

	public override void Awake() {
		base.Awake();
	}

	public override void Start() {
		base.Start();

		SwichBoardObj[0].SetActive( false );
		BoardUpObj[0].SetActive( false );

		SwichBoardObj[1].SetActive( true );
		BoardUpObj[1].SetActive( true );

		// The diary is handed over silently (second argument false) at stage entry.
		toolT.DiaryGet( "item_diary_s", false );

		toolB.StageState = 8;
		toolB.StageMove( 0 );

		gimmic_item_group.GetGimmicEvent( "Diary0" ).DownEvent = DiaryChange;
		gimmic_item_group.GetGimmicEvent( "Diary1" ).DownEvent = Diary1Read;

		gimmic_group.GetGimmicEvent( "TramHint" ).DownEvent = TramHintUp;

		stage_group.GetGimmicEvent( "Crack0" ).DownEvent = CrackUp0;
		stage_group.GetGimmicEvent( "Crack1" ).DownEvent = CrackUp1;

		gimmic_group.GetGimmicEvent( "CrackUp0" ).DownEvent = CrackUpTap0;
		gimmic_group.GetGimmicEvent( "CrackUp1" ).DownEvent = CrackUpTap1;

		gimmic_item_group.GetGimmicEvent( "Metal0" ).DownEvent = MetalDocking0;
		gimmic_item_group.GetGimmicEvent( "Metal1" ).DownEvent = MetalDocking1;

		gimmic_group.GetGimmicEvent( "ManholeTenkey" ).DownEvent = ManholeTenkeyUp;

		gimmic_group.GetGimmicEvent( "TenkeyBtn0" ).DownEvent = TenkeyTap0;
		gimmic_group.GetGimmicEvent( "TenkeyBtn1" ).DownEvent = TenkeyTap1;
		gimmic_group.GetGimmicEvent( "TenkeyBtn2" ).DownEvent = TenkeyTap2;
		gimmic_group.GetGimmicEvent( "TenkeyBtn3" ).DownEvent = TenkeyTap3;
		gimmic_group.GetGimmicEvent( "TenkeyBtn4" ).DownEvent = TenkeyTap4;
		gimmic_group.GetGimmicEvent( "TenkeyBtn5" ).DownEvent = TenkeyTap5;

		gimmic_group.GetGimmicEvent( "TenkeyOkBtn" ).DownEvent = TenkeyOkBtnTap;

		stage_group.GetGimmicEvent( "Item0" ).DownEvent = ItemGet0;
		gimmic_group.GetGimmicEvent( "Item1" ).DownEvent = ItemGet1;
		gimmic_group.GetGimmicEvent( "Item2" ).DownEvent = ItemGet2;
		gimmic_group.GetGimmicEvent( "Item3" ).DownEvent = ItemGet3;
		stage_group.GetGimmicEvent( "Item4" ).DownEvent = ItemGet4;

		MedicineBoxUpObj[0].SetActive( true );

		// Item slots stay untappable during the opening dialogue. They are re-enabled when text
		// 226 closes.
		for ( int i = 0; i < toolT.UseItemBox.Length; i++ ) {
			toolT.UseItemBox[i].collider2D.enabled = false;
		}

		
		gimmic_group.GetGimmicEvent( "Lever0" ).DownEvent = LeverTap0;
		gimmic_group.GetGimmicEvent( "Lever1" ).DownEvent = LeverTap1;

		gimmic_group.GetGimmicEvent( "RagioBtn0" ).DownEvent = RagioTap0;
		gimmic_group.GetGimmicEvent( "RagioBtn1" ).DownEvent = RagioTap1;
		gimmic_group.GetGimmicEvent( "RagioBtn2" ).DownEvent = RagioTap2;
		gimmic_group.GetGimmicEvent( "RagioBtn3" ).DownEvent = RagioTap3;
		gimmic_group.GetGimmicEvent( "RagioBtn4" ).DownEvent = RagioTap4;
		gimmic_group.GetGimmicEvent( "RagioBtn5" ).DownEvent = RagioTap5;
		gimmic_group.GetGimmicEvent( "RagioBtn6" ).DownEvent = RagioTap6;
		gimmic_group.GetGimmicEvent( "RagioBtn7" ).DownEvent = RagioTap7;
		gimmic_group.GetGimmicEvent( "RagioBtn8" ).DownEvent = RagioTap8;
		gimmic_group.GetGimmicEvent( "RagioBtn9" ).DownEvent = RagioTap9;

		gimmic_group.GetGimmicEvent( "Mic" ).DownEvent = MicTap;

		//レバー状態
		string SavedLeverFlg = PlayerPrefs.GetString( "leverflg", string.Empty );
		// Only the exact strings "true" and "false" are acted on. An empty or other saved value
		// skips both branches and leaves the lamps and display objects untouched.
		if ( SavedLeverFlg == "true" ) {
			leverflg = true;
			LeverObj[0].SetActive( false );
			LeverObj[1].SetActive( true );
			SwicthLamp[0].SetActive( false );
			SwicthLamp[1].SetActive( true );
			RadioDisplayObj[0].SetActive( true );
			RadioDisplayObj[1].SetActive( false );
			RadioMicLamp[0].SetActive( true );
		}

		if ( SavedLeverFlg == "false" ) {
			leverflg = false;
			LeverObj[0].SetActive( true );
			LeverObj[1].SetActive( false );
			SwicthLamp[0].SetActive( true );
			SwicthLamp[1].SetActive( false );
			RadioDisplayObj[0].SetActive( false );
			RadioDisplayObj[1].SetActive( true );
			RadioMicLamp[0].SetActive( false );
		}

		//ラジオ数字
		radiotenkeyok = true;
		for ( int i = 0; i < RadioSolveCnt.Length; i++ ) {
			RadioSolveCnt[i] = PlayerPrefs.GetInt( "RadioSolveCnt_" + i.ToString(), 0 );
			RagioNumber[i].SetSprite( RadioSolveCnt[i].ToString() );
			radiotenkeyok &= RadioSolveCnt[i] == RadioAnswerInt[i];
		}
		// The lamp is refreshed only on a full match. Otherwise the mic lamp keeps the state the
		// lever branch above set.
		if ( radiotenkeyok ) {
			RadioMicLampCheck();
		}
	}

	public override void StartFeadEnd() {
		NGUIManager.Instance.TextDisp( 225 );
	}

	/// <summary>
	/// Called as each text closes. The numeric IDs form chains: 225 leads to 226, which unlocks
	/// navigation. 235 through 257 each open the next ID, and 258 ends the radio sequence.
	/// </summary>
	public override void TextUnDisp( int TextNo ) {
		if ( TextNo == 225 ) {
			NGUIManager.Instance.TextDisp( 226 );
		}


		
		if ( TextNo == 226 ) {
			for ( int i = 0; i < toolT.UseItemBox.Length; i++ ) {
				toolT.UseItemBox[i].collider2D.enabled = true;
			}
			toolB.RightBtn.collider2D.enabled = true;
			toolB.RightBtn.GetComponent<UISprite>().enabled = true;
			toolB.LeftBtn.collider2D.enabled = true;
			toolB.LeftBtn.GetComponent<UISprite>().enabled = true;
			MapBtn.collider2D.enabled = true;
		}


		//--- エンディング関連 ---------------->
		if ( TextNo == 232 ) {
			// AllClear is true only if the microphone chain reached 258 before the final item was
			// picked up.
			if ( AllClear ) {
				PlayerPrefs.SetString( "AllClear", "True" );
			} else {
				PlayerPrefs.SetString( "AllClear", "Bad" );
			}
			GameObject.Find( "SavetoSaver" ).SendMessage( "StageSave" );
			StartCoroutine( AllClearFead() );
		}
		//--- エンディング関連 ----------------<


		for ( int i = 235; i < 258; i++ ) {
			if ( TextNo == i ) {
				NGUIManager.Instance.TextDisp( i + 1 );
				break;
			}
		}

		// End of the radio chain: input is restored, the radio scene is hidden and the good-ending
		// flag is set.
		if ( TextNo == 258 ) {
			MapBtn.collider2D.enabled = true;
			for ( int i = 0; i < toolT.UseItemBox.Length; i++ ) {
				toolT.UseItemBox[i].collider2D.enabled = true;
			}
			RadioObj.SetActive( false );
			AllClear = true;
		}
	}

	/// <summary>
	/// Plays the keypad-solved transition: it locks input, closes the gimmick view, opens the
	/// manhole, then fades the keypad sprite out over about one second.
	/// </summary>
	private IEnumerator ManholeTenkeyClear() {
		toolB.UpCloseBtn.SetActive( false );
		for ( int i = 0; i < toolT.UseItemBox.Length; i++ ) {
			toolT.UseItemBox[i].collider2D.enabled = false;
		}

		yield return new WaitForSeconds( 0.5f );

		NGUIManager.Instance.GimmicUnDisp();
		toolB.UpCloseBtn.SetActive( false );
		yield return new WaitForSeconds( 0.5f );

		ManholeCoverTap();

		toolB.UpCloseBtn.SetActive( true );

		// Records which gimmick view is open.
		GimmicName = "Manhole";

		for ( int i = 0; i < toolT.UseItemBox.Length; i++ ) {
			toolT.UseItemBox[i].collider2D.enabled = true;
		}

		StartCoroutine( ManholeCoverMove() );

		// Alpha falls linearly with elapsed time. Example: 0.25 s gives an alpha of 0.75. The loop
		// runs until more than 1 s has passed, and since Lerp clamps its factor, the last frame
		// gives 0.
		float starttime = Time.timeSinceLevelLoad;
		float diff = Time.timeSinceLevelLoad - starttime;
		float interval = 1.0f;
		while ( diff <= interval ) {
			diff = Time.timeSinceLevelLoad - starttime;
			float alpha = Mathf.Lerp( 1, 0, ( diff / interval ) );
			ManholeTenkeyObj.color = new Color( 1f, 1f, 1f, alpha );
			yield return null;
		}

		// The final item becomes tappable only after the fade has finished.
		Item[3].collider2D.enabled = true;
	}

	/// <summary>
	/// Checks the keypad when OK is tapped. On success it deliberately leaves btnpush true, so the
	/// keypad stays locked.
	/// </summary>
	private IEnumerator TenkeyClearCheck() {
		if ( !btnpush ) {
			btnpush = true;
		} else {
			yield break;
		}

		AudioController.Play( "テンキー" );

		int clearnum = 0;

		// Counts matching columns. The manhole opens only when all three match.
		for ( int i = 0; i < AnswerInt.Length; i++ ) {
			if ( SolveCnt[i] == AnswerInt[i] ) {
				clearnum++;
			}
		}

		if ( clearnum == AnswerInt.Length ) {
			ManholeTenkeyObj.collider2D.enabled = false;
			Lamp[0].SetActive( false );
			Lamp[1].SetActive( true );
			TenkeyOkBtn.collider2D.enabled = false;

			for ( int i = 0; i < TenkeyBtn.Length; i++ ) {
				TenkeyBtn[i].collider2D.enabled = false;
			}

			AudioController.Play( "正解" );
			StartCoroutine( ManholeTenkeyClear() );
		} else {
			AudioController.Play( "不正解" );
			NGUIManager.Instance.TextDisp( (int)CSVData3.Conversation.TenkeyDifferent );
			// Releases the lock only on a wrong answer, so the player can keep turning the
			// columns.
			btnpush = false;
		}
	}

	private void TenkeyOkBtnTap() {
		StartCoroutine( TenkeyClearCheck() );
	}

	/// <summary>
	/// No is the column (0..2). Place "T" steps the column up and "B" steps it down. The matching
	/// button index in TenkeyBtn is No for "T" and No+3 for "B", and all other buttons are disabled
	/// for 0.15 s.
	/// </summary>
	private IEnumerator TenkeyTap( int No, string Place ) {
		if ( !btnpush ) {
			btnpush = true;
		} else {
			yield break;
		}

		AudioController.Play( "テンキー" );

		int btnno = No;
		if ( Place == "B" ) {
			btnno = No + 3;
		}

		for ( int i = 0; i < TenkeyBtn.Length; i++ ) {
			if ( i != btnno ) {
				TenkeyBtn[i].collider2D.enabled = false;
			}
		}

		TextForcingClose();
		

		if ( Place == "T" ) {
			SolveCnt[No]++;
		}

		if ( Place == "B" ) {
			SolveCnt[No]--;
		}

		// Wraps the index. Example: 9 stepped up becomes 10, which wraps to 0. 0 stepped down
		// becomes -1, which wraps to 9.
		if ( SolveCnt[No] == TenkeyString.Length ) {
			SolveCnt[No] = 0;
		}

		if ( SolveCnt[No] == -1 ) {
			SolveCnt[No] = TenkeyString.Length - 1;
		}


		Number[No].SetSprite( TenkeyString[SolveCnt[No]] );
		yield return new WaitForSeconds( 0.15f );
		btnpush = false;
		for ( int i = 0; i < TenkeyBtn.Length; i++ ) {
			TenkeyBtn[i].collider2D.enabled = true;
		}
	}

	private void TenkeyTap0() {
		StartCoroutine( TenkeyTap( 0, "T" ) );
	}

	private void TenkeyTap1() {
		StartCoroutine( TenkeyTap( 1, "T" ) );
	}

	private void TenkeyTap2() {
		StartCoroutine( TenkeyTap( 2, "T" ) );
	}

	/// <summary>
	/// Buttons 3 to 5 are the down buttons for columns 0 to 2.
	/// </summary>
	private void TenkeyTap3() {
		StartCoroutine( TenkeyTap( 0, "B" ) );
	}

	private void TenkeyTap4() {
		StartCoroutine( TenkeyTap( 1, "B" ) );
	}

	private void TenkeyTap5() {
		StartCoroutine( TenkeyTap( 2, "B" ) );
	}

	private void ManholeTenkeyUp() {
	}

	/// <summary>
	/// Acts only if the item currently selected in the item box has the given name. It then
	/// replaces both metal parts with the combined part and shows text 231.
	/// </summary>
	private void MetalDocking( string itemname ) {
		for ( int i = 0; i < toolT.ItemBox.Length; i++ ) {
			if ( toolT.ItemPushFlg[i] ) {
				if ( toolT.SpriteName[i] == itemname ) {
					AudioController.Play( "金具" );
					NGUIManager.Instance.ItemDelete( "item_metal_01_s" );
					NGUIManager.Instance.ItemDelete( "item_metal_02_s" );
					NGUIManager.Instance.ItemGet( "item_metal_03_s" );
					NGUIManager.Instance.TextDisp( 231 );
				}
			}
		}
	}

	/// <summary>
	/// Each metal part accepts the other one: Metal0 expects metal_02 to be selected, and Metal1
	/// expects metal_01.
	/// </summary>
	private void MetalDocking0() {
		MetalDocking( "item_metal_02_s" );
	}

	private void MetalDocking1() {
		MetalDocking( "item_metal_01_s" );
	}

	/// <summary>
	/// Needs the pickaxe item to be selected. Tap 0 advances the crack from stage 0 to 1. Tap 1
	/// advances it from stage 1 to 2 and uses up the pickaxe. Without the pickaxe, text 229 is
	/// shown instead.
	/// </summary>
	private void CrackUpTap( int No ) {
		bool check = false;

		for ( int i = 0; i < toolT.ItemBox.Length; i++ ) {
			if ( toolT.ItemPushFlg[i] ) {
				if ( toolT.SpriteName[i] == "item_turuhashi_s" ) {
					check = true;
				}
			}
		}

		if ( check ) {
			AudioController.Play( "ツルハシ" );
			if ( No == 0 ) {
				CrackObj[0].SetActive( false );
				CrackObj[1].SetActive( true );
				CrackUpObj[0].SetActive( false );
				CrackUpObj[1].SetActive( true );
			}

			if ( No == 1 ) {
				CrackUpObj[1].SetActive( false );
				CrackUpObj[2].SetActive( true );

				NGUIManager.Instance.ItemDelete( "item_turuhashi_s" );
			}
		} else {
			NGUIManager.Instance.TextDisp( 229 );
		}
	}

	private void CrackUpTap0() {
		CrackUpTap( 0 );
	}

	private void CrackUpTap1() {
		CrackUpTap( 1 );
	}

	private void CrackUp0() {
	}

	private void CrackUp1() {
		
	}

	private void TramHintUp() {
		NGUIManager.Instance.TextDisp( 230 );
	}

	/// <summary>
	/// Works only when the dial is correct and the lever is on. It then locks the map, the items,
	/// the dial, the mic and the lever, shows the radio scene, and starts the text chain at 235.
	/// </summary>
	private void MicTap() {
		if ( radiotenkeyok && leverflg ) {
			MapBtn.collider2D.enabled = false;
			for ( int i = 0; i < toolT.UseItemBox.Length; i++ ) {
				toolT.UseItemBox[i].collider2D.enabled = false;
			}
			for ( int i = 0; i < RadioBtn.Length; i++ ) {
				RadioBtn[i].collider2D.enabled = false;
			}
			Mic.collider2D.enabled = false;
			LeverObj[1].collider2D.enabled = false;
			NGUIManager.Instance.GimmicUnDisp();
			RadioObj.SetActive( true );
			NGUIManager.Instance.TextDisp( 235 );
		}
	}

	/// <summary>
	/// Works like TenkeyTap but for five digits with a separate lock. Down buttons sit at index
	/// No+5, and digits wrap within 0..9.
	/// </summary>
	private IEnumerator RagioTap( int No, string Place ) {
		if ( !radiobtnpush ) {
			radiobtnpush = true;
		} else {
			yield break;
		}

		AudioController.Play( "テンキー" );

		int btnno = No;
		if ( Place == "B" ) {
			btnno = No + 5;
		}

		for ( int i = 0; i < RadioBtn.Length; i++ ) {
			if ( i != btnno ) {
				RadioBtn[i].collider2D.enabled = false;
			}
		}

		TextForcingClose();
		

		if ( Place == "T" ) {
			RadioSolveCnt[No]++;
		}

		if ( Place == "B" ) {
			RadioSolveCnt[No]--;
		}

		if ( RadioSolveCnt[No] == 10 ) {
			RadioSolveCnt[No] = 0;
		}

		if ( RadioSolveCnt[No] == -1 ) {
			RadioSolveCnt[No] = 9;
		}


		RagioNumber[No].SetSprite( RadioSolveCnt[No].ToString() );
		yield return new WaitForSeconds( 0.15f );
		radiobtnpush = false;
		for ( int i = 0; i < RadioBtn.Length; i++ ) {
			RadioBtn[i].collider2D.enabled = true;
		}

		// After the lock is released, the whole dial is re-checked, so any wrong digit clears
		// radiotenkeyok and updates the lamp.
		int cnt = 0;
		for ( int i = 0; i < RadioAnswerInt.Length; i++ ) {
			if ( RadioSolveCnt[i] == RadioAnswerInt[i] ) {
				cnt++;
			}
		}

		if ( cnt == RadioAnswerInt.Length ) {
			radiotenkeyok = true;
		} else {
			radiotenkeyok = false;
		}

		RadioMicLampCheck();
	}

	/// <summary>
	/// Sets the mic lamp: with the lever on, a correct dial shows lamp 1 and a wrong one shows lamp
	/// 0. With the lever off, both lamps are hidden.
	/// </summary>
	private void RadioMicLampCheck() {
		if ( radiotenkeyok && leverflg ) {
			RadioMicLamp[0].SetActive( false );
			RadioMicLamp[1].SetActive( true );
		}

		if ( !radiotenkeyok && leverflg ) {
			RadioMicLamp[0].SetActive( true );
			RadioMicLamp[1].SetActive( false );
		}

		if ( !leverflg ) {
			RadioMicLamp[0].SetActive( false );
			RadioMicLamp[1].SetActive( false );
		}
	}

	private void RagioTap0() {
		StartCoroutine( RagioTap( 0, "T" ) );
	}

	private void RagioTap1() {
		StartCoroutine( RagioTap( 1, "T" ) );
	}

	private void RagioTap2() {
		StartCoroutine( RagioTap( 2, "T" ) );
	}

	private void RagioTap3() {
		StartCoroutine( RagioTap( 3, "T" ) );
	}

	private void RagioTap4() {
		StartCoroutine( RagioTap( 4, "T" ) );
	}

	/// <summary>
	/// Buttons 5 to 9 are the down buttons for digits 0 to 4.
	/// </summary>
	private void RagioTap5() {
		StartCoroutine( RagioTap( 0, "B" ) );
	}

	private void RagioTap6() {
		StartCoroutine( RagioTap( 1, "B" ) );
	}

	private void RagioTap7() {
		StartCoroutine( RagioTap( 2, "B" ) );
	}

	private void RagioTap8() {
		StartCoroutine( RagioTap( 3, "B" ) );
	}

	private void RagioTap9() {
		StartCoroutine( RagioTap( 4, "B" ) );
	}

	/// <summary>
	/// Switches the lever on. It updates the switch lamps, the radio display and the mic lamp, then
	/// shows text 194.
	/// </summary>
	private void LeverTap0() {
		AudioController.Play( "正解" );
		leverflg = true;
		LeverObj[0].SetActive( false );
		LeverObj[1].SetActive( true );
		SwicthLamp[0].SetActive( false );
		SwicthLamp[1].SetActive( true );
		RadioDisplayObj[0].SetActive( true );
		RadioDisplayObj[1].SetActive( false );
		RadioMicLampCheck();
		NGUIManager.Instance.TextDisp( 194 );
	}

	/// <summary>
	/// Switches the lever off, which also hides both mic lamps through RadioMicLampCheck. Then it
	/// shows text 234.
	/// </summary>
	private void LeverTap1() {
		AudioController.Play( "正解" );
		leverflg = false;
		LeverObj[0].SetActive( true );
		LeverObj[1].SetActive( false );
		SwicthLamp[0].SetActive( true );
		SwicthLamp[1].SetActive( false );
		RadioDisplayObj[0].SetActive( false );
		RadioDisplayObj[1].SetActive( true );
		RadioMicLampCheck();
		NGUIManager.Instance.TextDisp( 234 );
	}

	/// <summary>
	/// Flips the diary to its second page object.
	/// </summary>
	private void DiaryChange() {
		AudioController.Play( "ページめくり" );
		DiaryObj[0].SetActive( false );
		DiaryObj[1].SetActive( true );
	}

	private void Diary1Read() {
		AudioController.Play( "ページめくり" );
		NGUIManager.Instance.DiaryPageDisp();
	}

	/// <summary>
	/// Resets the diary to its first page whenever its item view closes, so it reopens at the
	/// start.
	/// </summary>
	public override void GimmicItemUnDisp( string Name ) {
		if ( Name == "item_diary_s" ) {
			DiaryObj[0].SetActive( true );
			DiaryObj[1].SetActive( false );
		}
	}

	private void ItemGet0() {
		Item[0].gameObject.SetActive( false );
		NGUIManager.Instance.ItemGet( "item_turuhashi_s" );
		NGUIManager.Instance.TextDisp( 227 );
	}

	/// <summary>
	/// Also hides the shine effect on this item once it is picked up.
	/// </summary>
	private void ItemGet1() {
		Item[1].gameObject.SetActive( false );
		Shine.SetActive( false );
		NGUIManager.Instance.ItemGet( "item_metal_02_s" );
		NGUIManager.Instance.TextDisp( 228 );
	}

	private void ItemGet2() {
		Item[2].gameObject.SetActive( false );
		NGUIManager.Instance.ItemGet( "item_metal_01_s" );
		NGUIManager.Instance.TextDisp( 228 );
	}

	/// <summary>
	/// The final item. It locks the map and items and shows text 232. Closing that text saves the
	/// ending in TextUnDisp.
	/// </summary>
	private void ItemGet3() {
		AudioController.Play( "アイテムゲット" );
		Item[3].gameObject.SetActive( false );
		MapBtn.collider2D.enabled = false;
		for ( int i = 0; i < toolT.UseItemBox.Length; i++ ) {
			toolT.UseItemBox[i].collider2D.enabled = false;
		}
		NGUIManager.Instance.TextDisp( 232 );
	}

	private void ItemGet4() {
		Item[4].gameObject.SetActive( false );
		NGUIManager.Instance.ItemGet( "item_memo_st20_s" );
		NGUIManager.Instance.TextDisp( 95 );
	}
}
