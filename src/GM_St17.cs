/*
 * Runs one stage's puzzles: Start hooks tap handlers onto gimmick events, restores the lever state
 * and the five radio dials from PlayerPrefs, and locks the item box. Texts 206 to 210 play as a
 * chain through TextUnDisp, and the item box and map button unlock when 210 closes. Keypad digits
 * fill SolveString, and the OK button compares them with AnswerString. A correct code runs a fade
 * and then text 213, and closing 213 saves the lever and dial values and starts ClearFead. The
 * btnpush and radiobtnpush flags let one keypad or radio press run at a time, with a 0.15 s pause.
 */
using UnityEngine;
using System.Collections;

public class GM_St17 : GM_Base {

  #region SerializeField

  //日記
  [SerializeField]
  private GameObject[] DiaryObj;

  //アイテム
  [SerializeField]
  private SpriteRenderer[] Item;

  //木の棒のバランスロボットの小片
  [SerializeField]
  private SpriteRenderer[] PropellerObj;

  //木の棒のバランスロボットの小片オブジェ親
  [SerializeField]
  private GameObject PropellerTenkeyObj;

  //テンキーボタン
  [SerializeField]
  private SpriteRenderer[] TenkeyBtn;

  //テンキー確認ボタン
  [SerializeField]
  private GameObject TenkeyOkBtn;


  //入力された文字
  private string[] SolveString = new string[] { string.Empty, string.Empty, string.Empty, string.Empty }; 

  //正解の文字
  private string[] AnswerString = new string[] { "2", "0", "1", "0" };

  //入力されたカウント
  private int SolveCnt = 0;

  //クリアランプ
  [SerializeField]
  private GameObject[] Lamp;

  //マップボタン
  [SerializeField]
  private GameObject MapBtn;

  //アイテムextendアイコン
  [SerializeField]
  private GameObject ShineObj;

  //レバー
  [SerializeField]
  private GameObject[] LeverObj;

  //ラジオの表示
  [SerializeField]
  private GameObject[] RadioDisplayObj;

  //ラジオのマイクランプ
  [SerializeField]
  private GameObject[] RadioMicLamp;

  //ラジオのボタン
  [SerializeField]
  private SpriteRenderer[] RadioBtn;

  //ラジオの数字
  [SerializeField]
  private tk2dSprite[] RagioNumber;

  //スイッチのランプ
  [SerializeField]
  private GameObject[] SwicthLamp;

  #endregion

  //押されたか
  private bool btnpush;

  //ラジオのボタンが押されたか
  private bool radiobtnpush;

  //ラジオの入力カウント
  private int[] RadioSolveCnt = new int[5];

  //レバーのフラグ
  private bool leverflg = true;

  // Use this for initialization
  public override void Awake()
  {
    base.Awake();
  }

  public override void Start () {
    base.Start();
    SwichBoardObj[0].SetActive(false);
    BoardUpObj[0].SetActive(false);
    SwichBoardObj[1].SetActive(true);
    BoardUpObj[1].SetActive(true);
    toolT.DiaryGet("item_diary_s", false);

    toolB.StageState = 8;
    toolB.StageMove(0);

    //日記
    gimmic_item_group.GetGimmicEvent("Diary0").DownEvent = DiaryChange;
    gimmic_item_group.GetGimmicEvent("Diary1").DownEvent = Diary1Read;
    //木の棒のバランスロボットの小片
    gimmic_item_group.GetGimmicEvent("Propeller").DownEvent = PropellerTap;

    //テンキー
    gimmic_item_group.GetGimmicEvent("TenkeyBtn0").DownEvent = TenkeyTap0;
    gimmic_item_group.GetGimmicEvent("TenkeyBtn1").DownEvent = TenkeyTap1;
    gimmic_item_group.GetGimmicEvent("TenkeyBtn2").DownEvent = TenkeyTap2;
    gimmic_item_group.GetGimmicEvent("TenkeyOkBtn").DownEvent = TenkeyOkBtnTap;
    //アイテム
    stage_group.GetGimmicEvent("Item0").DownEvent = ItemGet0;
    gimmic_group.GetGimmicEvent("Item1").DownEvent = ItemGet1;
    gimmic_group.GetGimmicEvent("Item2").DownEvent = ItemGet2;

    //メディスンボックスを上げる
    MedicineBoxUpObj[0].SetActive(true);
    //道具欄を使えなくする
    for (var x = 0; x < toolT.UseItemBox.Length; x++)
    {
      // These colliders stay off until text 210, the last of the intro chain, is closed in
      // TextUnDisp.
      toolT.UseItemBox[x].collider2D.enabled = false;
    }





    //通常レバー
    gimmic_group.GetGimmicEvent("Lever0").DownEvent = LeverTap0;
    gimmic_group.GetGimmicEvent("Lever1").DownEvent = LeverTap1;
    //ラジオのボタン
    gimmic_group.GetGimmicEvent("RagioBtn0").DownEvent = RagioTap0;
    gimmic_group.GetGimmicEvent("RagioBtn1").DownEvent = RagioTap1;
    gimmic_group.GetGimmicEvent("RagioBtn2").DownEvent = RagioTap2;
    gimmic_group.GetGimmicEvent("RagioBtn3").DownEvent = RagioTap3;
    gimmic_group.GetGimmicEvent("RagioBtn4").DownEvent = RagioTap4;
    gimmic_group.GetGimmicEvent("RagioBtn5").DownEvent = RagioTap5;
    gimmic_group.GetGimmicEvent("RagioBtn6").DownEvent = RagioTap6;
    gimmic_group.GetGimmicEvent("RagioBtn7").DownEvent = RagioTap7;
    gimmic_group.GetGimmicEvent("RagioBtn8").DownEvent = RagioTap8;
    gimmic_group.GetGimmicEvent("RagioBtn9").DownEvent = RagioTap9;
    //レバーのフラグ
    var SavedLeverFlg = PlayerPrefs.GetString("leverflg", string.Empty);
    if (SavedLeverFlg == "true")
    {
      leverflg = true;

      LeverObj[0].SetActive(false);
      LeverObj[1].SetActive(true);
      SwicthLamp[0].SetActive(false);
      SwicthLamp[1].SetActive(true);
      RadioDisplayObj[0].SetActive(true);
      RadioDisplayObj[1].SetActive(false);
      RadioMicLamp[0].SetActive(true);
    }

    if (SavedLeverFlg == "false")
    {
      leverflg = false;

      LeverObj[0].SetActive(true);
      LeverObj[1].SetActive(false);
      SwicthLamp[0].SetActive(true);
      SwicthLamp[1].SetActive(false);
      RadioDisplayObj[0].SetActive(false);
      RadioDisplayObj[1].SetActive(true);
      RadioMicLamp[0].SetActive(false);
    }

    //回答カウントを取得
    for (var x = 0; x < RadioSolveCnt.Length; x++)
    {
      // Restores the dial values saved when text 213 closed, or 0 if none were saved. The digit
      // string is used as the sprite name, so RagioNumber needs at least five entries.
      RadioSolveCnt[x] =  PlayerPrefs.GetInt("RadioSolveCnt_" + x, 0);
      RagioNumber[x].SetSprite(RadioSolveCnt[x].ToString());
    }
  }

  public override void StartFeadEnd()
  {
    //テキスト表示
    Singleton<NGUIManager>.Instance.TextDisp(206);


  }

  /// <summary>
  /// Called with the number of the text that just closed. 206 leads to 207, then 208, 209 and 210.
  /// Closing 210 unlocks input, and closing 213 saves progress and ends the stage.
  /// </summary>
  public override void TextUnDisp(int TextNo)
  {
    //テキスト消化時のイベント
    if (TextNo == 206)
    {
      Singleton<NGUIManager>.Instance.TextDisp(207);
    }

    if (TextNo == 207)
    {
      Singleton<NGUIManager>.Instance.TextDisp(208);
    }

    if (TextNo == 208)
    {
      Singleton<NGUIManager>.Instance.TextDisp(209);
    }
    if (TextNo == 209)
    {
       Singleton<NGUIManager>.Instance.TextDisp(210);
    }
    //テキストが消えたら　道具欄をいじれるように　マップボタンをいじれるようにする
    if (TextNo == 210)
    {
      for (var x = 0; x < toolT.UseItemBox.Length; x++)
      {
        toolT.UseItemBox[x].collider2D.enabled = true;
      }
      MapBtn.collider2D.enabled = true;
    }

    if (TextNo == 213)
    {
      // Saved in the same "true"/"false" string form that Start compares against.
      var NowLeverFlg = "true";

      if (!leverflg)
      {
        NowLeverFlg = "false";
      }
      PlayerPrefs.SetString("leverflg", NowLeverFlg);
      for (var x = 0; x < RadioSolveCnt.Length; x++)
      {
        PlayerPrefs.SetInt("RadioSolveCnt_" + x, RadioSolveCnt[x]);
      }

      // The values are written before ClearFead starts, so the next load of this stage restores
      // the lever and dials.
      StartCoroutine(ClearFead());
    }
  }

  /// <summary>
  /// Runs after a correct code. It locks the close button, item box and map, then after 0.5 s shows
  /// the piece again and hides the keypad. After another 0.5 s it fades the piece out, then
  /// re-enables the close button and shows text 213.
  /// </summary>
  private IEnumerator PropellerTenkeyClear()
  {
    toolB.UpItemCloseBtn.SetActive(false);
    //道具欄を使えなくする
    for (var x = 0; x < toolT.UseItemBox.Length; x++)
    {
      toolT.UseItemBox[x].collider2D.enabled = false;
    }
    MapBtn.collider2D.enabled = false;
    yield return new WaitForSeconds(0.5f);
    PropellerObj[0].gameObject.SetActive(true);
    PropellerObj[1].enabled = true;
    PropellerTenkeyObj.SetActive(false);
    yield return new WaitForSeconds(0.5f);

    var starttime = Time.timeSinceLevelLoad;
    // diff starts at 0, and the loop ends once more than 0.5 s has passed. At diff 0.25, alpha is
    // Lerp(1, 0, 0.5) = 0.5. On the last frame the ratio can pass 1, but Lerp clamps it, so alpha
    // ends at 0.
    var diff = Time.timeSinceLevelLoad - starttime;
    var interval = 0.5f;
    while(diff <= interval)
    {
      diff = Time.timeSinceLevelLoad - starttime;
      float alpha = Mathf.Lerp(1, 0, diff/interval);
      PropellerObj[0].color = new Color(1, 1, 1, alpha);
      yield return null;
    }
    
    AudioController.Play("アップ");
    toolB.UpItemCloseBtn.SetActive(true);
    Singleton<NGUIManager>.Instance.TextDisp(213);
  }

  //テンキーのクリアチェック
  private IEnumerator TenkeyClearCheck()
  {
    // btnpush is shared with TenkeyTap, so OK is ignored while a digit press is pending. On a
    // correct code btnpush is never reset, which leaves the keypad inert afterwards.
    if(!btnpush) btnpush = true;
    else yield break;

    AudioController.Play("テンキー");
    int clearnum = 0;
    // Position by position, all four entries must equal "2", "0", "1", "0". An empty slot never
    // matches, so a code shorter than four digits fails.
    for(int i = 0; i < AnswerString.Length; i++)  if(SolveString[i] == AnswerString[i]) clearnum += 1;
    //答えがあっていたら
    if(clearnum == AnswerString.Length)
    {
      //もう触れないようにする
      PropellerObj[0].collider2D.enabled = false;

      Lamp[0].SetActive(false);
      Lamp[1].SetActive(true);

      TenkeyOkBtn.collider2D.enabled = false;
      for (var x = 0; x < TenkeyBtn.Length; x++)
      {
        TenkeyBtn[x].collider2D.enabled = false;
      }

      AudioController.Play("正解");
      StartCoroutine(PropellerTenkeyClear());
    }
    else
    {
      // After a wrong code the buffer is cleared and SolveCnt returns to 0, so the next digit goes
      // into slot 0.
      Singleton<NGUIManager>.Instance.TextDisp((int)CSVData3.Conversation.TenkeyDifferent);
      btnpush = false;
      SolveCnt = 0;
      for (var x = 0; x < SolveString.Length; x++)
      {
        SolveString[x] = string.Empty;
      }
    }

  }
  //テンキーのOKボタンを押した時
  private void TenkeyOkBtnTap()
  {
    StartCoroutine(TenkeyClearCheck());
  }

  //テンキー触った時に共通処理
  private IEnumerator TenkeyTap(int No,string Digit)
  {
    if(!btnpush) btnpush = true;
    else yield break;

    AudioController.Play("テンキー");
    //全てのテキストを強制終了
    TextForcingClose();
    
    //答えの配列最大数以下の時のみ処理する
    if(SolveCnt < SolveString.Length) SolveString[SolveCnt] = Digit;
    //答えの配列最大数以上になった時
    SolveCnt += 1;
    if(SolveCnt == SolveString.Length + 1)
    {
      SolveCnt = 0;
      for (var x = 0; x < SolveString.Length; x++)
      {
        SolveString[x] = string.Empty;
      }
    }
    
    yield return new WaitForSeconds(0.15f);
    btnpush = false;
    // After the 0.15 s pause this turns on the colliders of every TenkeyBtn.
    for (var x = 0; x < TenkeyBtn.Length; x++)
    {
      TenkeyBtn[x].collider2D.enabled = true;
    }

  }

  /// <summary>
  /// Keys 0, 1 and 2 are the only digit keys wired in Start, and the answer uses only these digits.
  /// </summary>
  private void TenkeyTap0()
  {
    StartCoroutine(TenkeyTap(0,"0"));
  }
  private void TenkeyTap1()
  {
    StartCoroutine(TenkeyTap(1,"1"));
  }
  private void TenkeyTap2()
  {
    StartCoroutine(TenkeyTap(2,"2"));
  }

  //木の棒のバランスロボットの小片を触った時
  private void PropellerTap()
  {
    // Opens the keypad view in place of the piece. GimmicItemUnDisp swaps them back when the
    // propeller item view closes.
    PropellerObj[0].gameObject.SetActive(false);
    PropellerTenkeyObj.SetActive(true);
  }

  /// <summary>
  /// No picks dial 0-4. "T" adds one and "B" subtracts one. The button index is No for top buttons
  /// and No + 5 for bottom ones, so RadioBtn is read with ten entries. Every other radio button is
  /// disabled until the 0.15 s pause ends.
  /// </summary>
  private IEnumerator RagioTap(int No,string Place)
  {
    if(!radiobtnpush) radiobtnpush = true;
    else yield break;
    
    AudioController.Play("テンキー");
    int btnno = No;
    if(Place == "B") btnno = No + 5;
    for (var i = 0; i < RadioBtn.Length; i++)
    {
      if(i != btnno) RadioBtn[i].collider2D.enabled = false;
    }
    TextForcingClose();
    if(Place == "T") RadioSolveCnt[No]++;
    if(Place == "B") RadioSolveCnt[No]--;
    // Wraps the dial around: 9 + 1 gives 10, which becomes 0, and 0 - 1 gives -1, which becomes 9.
    if(RadioSolveCnt[No] == 10) RadioSolveCnt[No] = 0;
    if(RadioSolveCnt[No] == -1) RadioSolveCnt[No] = 9;
    RagioNumber[No].SetSprite(RadioSolveCnt[No].ToString());
    
    yield return new WaitForSeconds(0.15f);
    radiobtnpush = false;
    for (var i = 0; i < RadioBtn.Length; i++)
    {
      RadioBtn[i].collider2D.enabled = true;
    }
    
  }
  /// <summary>
  /// Handlers 0-4 are the top (increment) buttons for dials 0-4, and handlers 5-9 are the bottom
  /// (decrement) buttons for the same dials.
  /// </summary>
  private void RagioTap0()
  {
    StartCoroutine(RagioTap(0,"T"));
  }
  private void RagioTap1()
  {
    StartCoroutine(RagioTap(1,"T"));
  }
  private void RagioTap2()
  {
    StartCoroutine(RagioTap(2,"T"));
  }
  private void RagioTap3()
  {
    StartCoroutine(RagioTap(3,"T"));
  }
  private void RagioTap4()
  {
    StartCoroutine(RagioTap(4,"T"));
  }
  private void RagioTap5()
  {
    StartCoroutine(RagioTap(0,"B"));
  }
  private void RagioTap6()
  {
    StartCoroutine(RagioTap(1,"B"));
  }
  private void RagioTap7()
  {
    StartCoroutine(RagioTap(2,"B"));
  }
  private void RagioTap8()
  {
    StartCoroutine(RagioTap(3,"B"));
  }
  private void RagioTap9()
  {
    StartCoroutine(RagioTap(4,"B"));
  }

  //レバーを触った時
  private void LeverTap0()
  {
    AudioController.Play("正解");
    leverflg = true;

    LeverObj[0].SetActive(false);
    LeverObj[1].SetActive(true);
    SwicthLamp[0].SetActive(false);
    SwicthLamp[1].SetActive(true);
    RadioDisplayObj[0].SetActive(true);
    RadioDisplayObj[1].SetActive(false);
    RadioMicLamp[0].SetActive(true);

    Singleton<NGUIManager>.Instance.TextDisp(194);
  }

  private void LeverTap1()
  {
    AudioController.Play("正解");
    leverflg = false;

    LeverObj[0].SetActive(true);
    LeverObj[1].SetActive(false);
    SwicthLamp[0].SetActive(true);
    SwicthLamp[1].SetActive(false);
    RadioDisplayObj[0].SetActive(false);
    RadioDisplayObj[1].SetActive(true);
    RadioMicLamp[0].SetActive(false);

    Singleton<NGUIManager>.Instance.TextDisp(234);
  }

  //日記を触った時(日記)
  private void DiaryChange()
  {
    // Swaps the diary's first object for its second. GimmicItemUnDisp swaps them back when the
    // diary item view closes.
    AudioController.Play("ページめくり");
    DiaryObj[0].SetActive(false);
    DiaryObj[1].SetActive(true);
  }

  //日記を触った時1(ページめくり)
  private void Diary1Read()
  {
    AudioController.Play("ページめくり");
    Singleton<NGUIManager>.Instance.DiaryPageDisp();
  }

  //共通アイテム取得後のイベント
  public override void GimmicItemUnDisp(string Name)
  {
    // Name is the item id whose view just closed. For each of these two ids the stage objects
    // return to their state from before the item was opened.
    if(Name == "item_diary_s")
    {
      DiaryObj[0].SetActive(true);
      DiaryObj[1].SetActive(false);
    }
    if(Name == "item_propeller_01_s")
    {
      PropellerObj[0].gameObject.SetActive(true);
      PropellerTenkeyObj.SetActive(false);
    }
  }

  //アイテム1を取得したイベント
  private void ItemGet0()
  {
    // Both memo pickups hide their sprite, add the item and show text 211.
    Item[0].gameObject.SetActive(false);
    Singleton<NGUIManager>.Instance.ItemGet("item_memo_17_01_s");
    Singleton<NGUIManager>.Instance.TextDisp(211);
  }

  //アイテム2を取得したイベント
  private void ItemGet1()
  {
    Item[1].gameObject.SetActive(false);
    Singleton<NGUIManager>.Instance.ItemGet("item_memo_17_02_s");
    Singleton<NGUIManager>.Instance.TextDisp(211);
  }

  //アイテム3を取得したイベント
  private void ItemGet2()
  {
    Item[2].gameObject.SetActive(false);
    // The ShineObj icon is hidden together with this pickup, and the propeller item uses its own
    // text, 212.
    ShineObj.SetActive(false);
    Singleton<NGUIManager>.Instance.ItemGet("item_propeller_01_s");
    Singleton<NGUIManager>.Instance.TextDisp(212);
  }
}
