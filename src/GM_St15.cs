/*
 * Runs one puzzle stage: Start wires tap handlers to named gimmicks, locks the item boxes, map and
 * arrow buttons, and unlocks them once the opening text chain 183→184→185 closes. The player takes
 * a handle and a minus stick, joins them into drivers, flips stick polarity, and removes four
 * board nails, each needing the right driver selected. A three-dial kana keypad, guarded by the
 * shared btnpush flag, opens the tool box when SolveCnt matches AnswerInt. Tapping the lever locks
 * input and shows text 194, whose closing starts ClearFead.
 */
using UnityEngine;
using System.Collections;

public class GM_St15 : GM_Base {
  [SerializeField]
  GameObject[] DiaryObj;
  [SerializeField]
  SpriteRenderer[] Item;
	[SerializeField]
  GameObject ToolBoxTenkeyObj;
  [SerializeField]
  GameObject TenkeyOkBtn;
  [SerializeField]
  SpriteRenderer[] TenkeyBtn;
  [SerializeField]
  tk2dSprite[] Number;
  [SerializeField]
  GameObject[] Lamp;
  [SerializeField]
  GameObject[] BoardNailObj;
  [SerializeField]
  GameObject[] GBoardNailObj;
  [SerializeField]
  GameObject[] Leverobj;
  [SerializeField]
  GameObject MapBtn;
  [SerializeField]
  GameObject RadioObj;
  [SerializeField]
  GameObject GItem1;
  [SerializeField]
  GameObject[] SwicthLamp;

  /// <summary>
  /// Shared lock between TenkeyTap and TenkeyClearCheck, so only one keypad press is processed at a
  /// time; after a correct OK press it stays true and the keypad stops responding.
  /// </summary>
  private bool btnpush = false;
  /// <summary>
  /// Current index into TenkeyString for each of the three dials; starts at 0 and is kept within
  /// 0..11 by TenkeyTap.
  /// </summary>
  private int[] SolveCnt = new int[3];
  /// <summary>
  /// Index per dial that TenkeyClearCheck requires, compared element by element with SolveCnt; its
  /// length sets how many dials must match.
  /// </summary>
  private int[] AnswerInt = new int[]{8,10,4};
  private string[] TenkeyString = new string[]{"え","き","こ","し","す","ち","ね","の","ぷ","ぺ","ら","ろ"};

  public override void Awake() 
	{
		base.Awake();
	}


	public override void Start()
	{
    base.Start();

		toolT.DiaryGet("item_diary_s",false);
		toolB.StageState = 7;
		// StageState is set before StageMove(0), which is called with that state in place.
		toolB.StageMove(0);
		
    stage_group.GetGimmicEvent("Rock").DownEvent = RockTap;
    
		gimmic_item_group.GetGimmicEvent("Diary0").DownEvent = DiaryChange;
		gimmic_item_group.GetGimmicEvent("Diary1").DownEvent = Diary1Read;
    
		gimmic_group.GetGimmicEvent("ToolBoxTenkey").DownEvent = ToolBoxTenkeyUp;
		gimmic_group.GetGimmicEvent("TenkeyBtn0").DownEvent = TenkeyTap0;
		gimmic_group.GetGimmicEvent("TenkeyBtn1").DownEvent = TenkeyTap1;
		gimmic_group.GetGimmicEvent("TenkeyBtn2").DownEvent = TenkeyTap2;
		gimmic_group.GetGimmicEvent("TenkeyBtn3").DownEvent = TenkeyTap3;
		gimmic_group.GetGimmicEvent("TenkeyBtn4").DownEvent = TenkeyTap4;
		gimmic_group.GetGimmicEvent("TenkeyBtn5").DownEvent = TenkeyTap5;
		gimmic_group.GetGimmicEvent("TenkeyOkBtn").DownEvent = TenkeyOkBtnTap;
    
    gimmic_group.GetGimmicEvent("BoardNail0").DownEvent = BoardNailTap0;
    gimmic_group.GetGimmicEvent("BoardNail1").DownEvent = BoardNailTap1;
    gimmic_group.GetGimmicEvent("BoardNail2").DownEvent = BoardNailTap2;
    gimmic_group.GetGimmicEvent("BoardNail3").DownEvent = BoardNailTap3;
		
		gimmic_item_group.GetGimmicEvent("Hundle").DownEvent = DriverDocking0;
		gimmic_item_group.GetGimmicEvent("StickMinus").DownEvent = DriverDocking1;
		gimmic_item_group.GetGimmicEvent("StickPlus").DownEvent = DriverDocking2;
		gimmic_item_group.GetGimmicEvent("DriverMinus").DownEvent = DriverUnDocking0;
		gimmic_item_group.GetGimmicEvent("DriverPlus").DownEvent = DriverUnDocking1;

		gimmic_group.GetGimmicEvent("Lever0").DownEvent = LeverTap;
		
		stage_group.GetGimmicEvent("Item0").DownEvent = ItemGet0;
		gimmic_group.GetGimmicEvent("Item1").DownEvent = ItemGet1;
		gimmic_group.GetGimmicEvent("Item2").DownEvent = ItemGet2;

		MedicineBoxUpObj[0].SetActive(true);

    // Item boxes stay untappable until TextUnDisp sees text 185 close.
    for( int i=0; i<toolT.UseItemBox.Length; i++ ) { toolT.UseItemBox[i].collider2D.enabled = false; }
		
    StartCoroutine( _Start() );
	}

  private IEnumerator _Start() {
    // Waits one frame so RadioObj is activated only after Start and the base setup have run.
    yield return null;
    RadioObj.SetActive(true);
  }
  
  public override void StartFeadEnd() {
		Singleton<NGUIManager>.Instance.TextDisp(183);
  }

  /// <summary>
  /// Chains the opening texts: closing 183 hides the radio and shows 184, closing 184 shows 185,
  /// and closing 185 re-enables item boxes, both arrow buttons and the map button. Closing 194,
  /// shown by LeverTap, starts ClearFead.
  /// </summary>
  public override void TextUnDisp(int TextNo) {
    if( TextNo == 183 ) { RadioObj.SetActive(false); Singleton<NGUIManager>.Instance.TextDisp(184); }
    if( TextNo == 184 ) { Singleton<NGUIManager>.Instance.TextDisp(185); }
    if( TextNo == 185 ) {
      for( int i=0; i<toolT.UseItemBox.Length; i++ ) { toolT.UseItemBox[i].collider2D.enabled = true; }
      toolB.RightBtn.collider2D.enabled = true;
      toolB.RightBtn.GetComponent<UISprite>().enabled = true;
      toolB.LeftBtn.collider2D.enabled = true;
      toolB.LeftBtn.GetComponent<UISprite>().enabled = true;
			
      MapBtn.collider2D.enabled = true;
		}
    if( TextNo == 194 ) { StartCoroutine( ClearFead() ); }
	}


  /// <summary>
  /// Final action of the stage: swaps the lever and switch lamp to their second state and disables
  /// map, item boxes and arrows, so nothing else can be tapped while text 194 is up.
  /// </summary>
  private void LeverTap() {
    AudioController.Play("正解");
    Leverobj[0].SetActive(false);
    Leverobj[1].SetActive(true);
		SwicthLamp[0].SetActive(false);
		SwicthLamp[1].SetActive(true);
    
    MapBtn.collider2D.enabled = false;
    for( int i=0; i<toolT.UseItemBox.Length; i++ ) { toolT.UseItemBox[i].collider2D.enabled = false; }
		toolB.LeftBtn.collider2D.enabled = false;
		toolB.RightBtn.collider2D.enabled = false;
		toolB.LeftBtn.GetComponent<UISprite>().enabled = false;
		toolB.RightBtn.GetComponent<UISprite>().enabled = false;
    Singleton<NGUIManager>.Instance.TextDisp(194);
	}

  /// <summary>
  /// Nails 1 and 2 need the selected item to be the minus driver, nails 0 and 3 the plus driver.
  /// With the right one the nail and its G counterpart are hidden; with the opposite driver text
  /// 193 appears, with neither text 186.
  /// </summary>
  private void BoardNailTap(int No) {
    string DriverName = string.Empty;
    if( No == 1 || No == 2 ) { DriverName = "item_driver_minus_s"; }
    else                     { DriverName = "item_driver_plus_s";  }

    bool RightDriverFlg = false;
    // A driver counts only when its slot is currently selected via ItemPushFlg.
    for( int i=0; i<toolT.ItemBox.Length; i++ ) {
      if( toolT.ItemPushFlg[i] && toolT.SpriteName[i] == DriverName ) { RightDriverFlg = true; }
		}
    
    bool WrongDriverFlg = false;
    if( RightDriverFlg ) {
      BoardNailObj[No].SetActive(false);
      GBoardNailObj[No].SetActive(false);
      TextForcingClose();
		} else {
      if( No == 1 || No == 2 ) { DriverName = "item_driver_plus_s";  }
      else                     { DriverName = "item_driver_minus_s"; }
      for( int i=0; i<toolT.ItemBox.Length; i++ ) {
        if( toolT.ItemPushFlg[i] && toolT.SpriteName[i] == DriverName ) { WrongDriverFlg = true; }
      }
      if( WrongDriverFlg ) { Singleton<NGUIManager>.Instance.TextDisp(193); }
      else       { Singleton<NGUIManager>.Instance.TextDisp(186); }
		}

    // Runs after every tap, including failed ones; once all nails are inactive, e.g. 4 of 4, the
    // board's collider is enabled so it can be opened.
    int cnt = 0;
    for( int i=0; i<BoardNailObj.Length; i++ ) {
      if( !BoardNailObj[i].activeSelf ) { cnt++; }
		}
    if( BoardNailObj.Length == cnt ) { BoardUpObj[0].collider2D.enabled = true; }
  }
  
  private void BoardNailTap0() { BoardNailTap(0); }
  private void BoardNailTap1() { BoardNailTap(1); }
  private void BoardNailTap2() { BoardNailTap(2); }
  private void BoardNailTap3() { BoardNailTap(3); }

  /// <summary>
  /// No 0 is a handle tap, which needs a selected stick of either polarity; No 1 and 2 are minus or
  /// plus stick taps, which need the selected handle. On a match the handle and stick are deleted
  /// and the finished driver of the stick's polarity is given.
  /// </summary>
  private void DriverDocking(int No) {
    bool itemflg = false;
    string stickname = string.Empty;
    
    if( No == 0 ) {
      for( int i=0; i<toolT.ItemBox.Length; i++ ) {
        if( toolT.ItemPushFlg[i] ) {
          if( toolT.SpriteName[i] == "item_driver_stick_minus_s" ||
              toolT.SpriteName[i] == "item_driver_stick_plus_s"
            ) {
            stickname = toolT.SpriteName[i];
            itemflg = true;
            break;
					}
				}
			}
		} else {
      if( No == 1 ) { stickname = "item_driver_stick_minus_s"; }
      if( No == 2 ) { stickname = "item_driver_stick_plus_s"; }
      for( int i=0; i<toolT.ItemBox.Length; i++ ) {
        if( toolT.ItemPushFlg[i] && toolT.SpriteName[i] == "item_driver_hundle_s" ) {
          itemflg = true;
          break;
        }
      }
    }
    
    if( itemflg ) {
      Singleton<NGUIManager>.Instance.ItemDelete("item_driver_hundle_s");
      Singleton<NGUIManager>.Instance.ItemDelete(stickname);
      if( stickname == "item_driver_stick_minus_s" ) {
        Singleton<NGUIManager>.Instance.ItemGet("item_driver_minus_s");
        Singleton<NGUIManager>.Instance.TextDisp(191);
			}
      if( stickname == "item_driver_stick_plus_s" ) {
        Singleton<NGUIManager>.Instance.ItemGet("item_driver_plus_s");
        Singleton<NGUIManager>.Instance.TextDisp(190);
			}
		} else {
      // A handle tap with no stick selected does nothing.
      if( No == 0 ) { return; }
      // Tapping a stick without the handle selected flips its polarity: minus is replaced by plus
      // and plus by minus.
      if( No == 1 ) {
        Singleton<NGUIManager>.Instance.ItemDelete("item_driver_stick_minus_s");
        toolT.ItemGet("item_driver_stick_plus_s");
			}
			
      if( No == 2 ) {
        Singleton<NGUIManager>.Instance.ItemDelete("item_driver_stick_plus_s");
        toolT.ItemGet("item_driver_stick_minus_s");
			}
		}
	}

	private void DriverDocking0()   { DriverDocking(0); }
  private void DriverDocking1()   { DriverDocking(1); }
  private void DriverDocking2()   { DriverDocking(2); }

  /// <summary>
  /// Splits the minus driver back into its minus stick and the handle, the reverse of
  /// DriverDocking; DriverUnDocking1 does the same for the plus driver.
  /// </summary>
  private void DriverUnDocking0() {
    Singleton<NGUIManager>.Instance.ItemDelete("item_driver_minus_s");
    Singleton<NGUIManager>.Instance.ItemGet("item_driver_stick_minus_s");
    Singleton<NGUIManager>.Instance.ItemGet("item_driver_hundle_s");
    Singleton<NGUIManager>.Instance.TextDisp(192);
  }

  private void DriverUnDocking1() {
    Singleton<NGUIManager>.Instance.ItemDelete("item_driver_plus_s");
    Singleton<NGUIManager>.Instance.ItemGet("item_driver_stick_plus_s");
    Singleton<NGUIManager>.Instance.ItemGet("item_driver_hundle_s");
    Singleton<NGUIManager>.Instance.TextDisp(192);
  }

	/// <summary>
	/// Runs after the keypad is solved: hides the close button and disables item boxes, waits 0.5s,
	/// closes the keypad view, waits again, then opens the tool box through ToolBoxUpTap0, which
	/// also reveals Item[2], and restores the close button and item boxes with GimmicName set to
	/// "ToolBox".
	/// </summary>
	private IEnumerator ToolBoxTenkeyClear() {
		toolB.UpCloseBtn.SetActive(false);
    for( int i=0; i<toolT.UseItemBox.Length; i++ ) { toolT.UseItemBox[i].collider2D.enabled = false; }
		yield return new WaitForSeconds(0.5f);
		
		Singleton<NGUIManager>.Instance.GimmicUnDisp();
		toolB.UpCloseBtn.SetActive(false);
		yield return new WaitForSeconds(0.5f);
		
		AudioController.Play("正解");
		
		ToolBoxUpObj[0].collider2D.enabled = true;
		ToolBoxUpTap0();
		
		toolB.UpCloseBtn.SetActive(true);
		GimmicName = "ToolBox";
		for( int i=0; i<toolT.UseItemBox.Length; i++ ) { toolT.UseItemBox[i].collider2D.enabled = true; }
	}

  private IEnumerator TenkeyClearCheck() {
    // Ignored while another keypad press is still in progress.
    if( !btnpush ) { btnpush = true; }
    else           { yield break;    }
    AudioController.Play("テンキー");
    
    // Counts dials whose index matches AnswerInt; e.g. SolveCnt {8,10,4} gives 3 and passes,
    // {8,10,5} gives 2 and fails.
    int clearnum = 0;
    for( int i=0; i<AnswerInt.Length; i++ ) {
      if( SolveCnt[i] == AnswerInt[i] ) { clearnum++; }
		}
    
    // On success every keypad collider is disabled and btnpush is left true, so the keypad stays
    // locked.
    if( clearnum == AnswerInt.Length ) {
      ToolBoxTenkeyObj.collider2D.enabled = false;
      Lamp[0].SetActive(false);
      Lamp[1].SetActive(true);
      TenkeyOkBtn.collider2D.enabled = false;
      for( int i=0; i<TenkeyBtn.Length; i++ ) { TenkeyBtn[i].collider2D.enabled = false; }
	    
      AudioController.Play("正解");
      StartCoroutine( ToolBoxTenkeyClear() );
    } else {
      Singleton<NGUIManager>.Instance.TextDisp((int)CSVData3.Conversation.TenkeyDifferent);
      // Only the failure path releases the lock for further presses.
      btnpush = false;
		}
  }
  
  private void TenkeyOkBtnTap() {
    StartCoroutine( TenkeyClearCheck() );
  }
	
  /// <summary>
  /// Place "T" raises dial No by one and "B" lowers it; bottom buttons sit at TenkeyBtn indices
  /// 3..5, so btnno = No+3. All other keypad buttons are disabled for 0.15s, then btnpush is
  /// released and every button is re-enabled.
  /// </summary>
  private IEnumerator TenkeyTap(int No, string Place) {
    if( !btnpush ) { btnpush = true; }
    else           { yield break;    }
    AudioController.Play("テンキー");
    
    int btnno = No;
    if( Place == "B" ) { btnno = No+3; }
    for( int i=0; i<TenkeyBtn.Length; i++ ) {
      if( i != btnno ) { TenkeyBtn[i].collider2D.enabled = false; }
		}
		
    TextForcingClose();
    if( Place == "T" ) { SolveCnt[No]++; }
    if( Place == "B" ) { SolveCnt[No]--; }
    // The dial wraps in both directions across the 12 kana: after "ろ" (index 11) comes "え" (index
    // 0), and going down from index 0 gives index 11. These checks must follow the ++/-- just
    // above, so SolveCnt stays within 0..11 before it is used to index TenkeyString.
    if( SolveCnt[No] == TenkeyString.Length ) { SolveCnt[No] = 0; }
		if( SolveCnt[No] == -1 ) { SolveCnt[No] = TenkeyString.Length-1; }
		// Shows the kana at the dial's new index; e.g. SolveCnt[1] at 11 pressed up becomes 12,
		// wraps to 0 and shows index 0.
		Number[No].SetSprite(TenkeyString[SolveCnt[No]]);
    
    yield return new WaitForSeconds(0.15f);
    btnpush = false;
    for( int i=0; i<TenkeyBtn.Length; i++ ) { TenkeyBtn[i].collider2D.enabled = true; }
  }
  /// <summary>
  /// Handlers 0..2 are the up buttons of dials 0..2, handlers 3..5 the down buttons of the same
  /// dials.
  /// </summary>
  private void TenkeyTap0() { StartCoroutine( TenkeyTap(0,"T") ); }
  private void TenkeyTap1() { StartCoroutine( TenkeyTap(1,"T") ); }
  private void TenkeyTap2() { StartCoroutine( TenkeyTap(2,"T") ); }
  private void TenkeyTap3() { StartCoroutine( TenkeyTap(0,"B") ); }
  private void TenkeyTap4() { StartCoroutine( TenkeyTap(1,"B") ); }
  private void TenkeyTap5() { StartCoroutine( TenkeyTap(2,"B") ); }
  
  /// <summary>
  /// Opening the tool box also shows and enables Item[2], the minus stick; ToolBoxUpTap1 hides and
  /// disables it again.
  /// </summary>
  public override void ToolBoxUpTap0() {
    base.ToolBoxUpTap0();
    Item[2].enabled = true;
    Item[2].collider2D.enabled = true;
  }

  public override void ToolBoxUpTap1() {
    base.ToolBoxUpTap1();
    Item[2].enabled = false;
    Item[2].collider2D.enabled = false;
  }
	
	private void ToolBoxTenkeyUp() {
	}
  
  
  
  private void RockTap() {
    Singleton<NGUIManager>.Instance.TextDisp((int)CSVData3.Conversation.Pise0044);
	}
  
	/// <summary>
	/// Turns the diary to its second page object; GimmicItemUnDisp puts the first page back when
	/// the diary view closes.
	/// </summary>
	private void DiaryChange() {
    AudioController.Play ("ページめくり");
		DiaryObj[0].SetActive(false);
		DiaryObj[1].SetActive(true);
	}
	
	private void Diary1Read() {
    AudioController.Play ("ページめくり");
		Singleton<NGUIManager>.Instance.DiaryPageDisp();
	}
	
  public override void GimmicItemUnDisp(string Name) {
		if( Name == "item_diary_s" ) {
			DiaryObj[0].SetActive(true);
			DiaryObj[1].SetActive(false);
		}
	}

  /// <summary>
  /// Each pickup hides its scene sprite, adds the item to the inventory and shows its text;
  /// ItemGet1 also hides the GItem1 copy of the handle.
  /// </summary>
  private void ItemGet0() {
    Item[0].gameObject.SetActive(false);
    Singleton<NGUIManager>.Instance.ItemGet("item_memo02_s");
    Singleton<NGUIManager>.Instance.TextDisp(95);
  }

  private void ItemGet1() {
    Item[1].gameObject.SetActive(false);
		GItem1.SetActive(false);
    Singleton<NGUIManager>.Instance.ItemGet("item_driver_hundle_s");
    Singleton<NGUIManager>.Instance.TextDisp(187);
  }

	private void ItemGet2() {
    Item[2].gameObject.SetActive(false);
    Singleton<NGUIManager>.Instance.ItemGet("item_driver_stick_minus_s");
    Singleton<NGUIManager>.Instance.TextDisp(189);
	}

}
