/*
 * Runs a stage built from several puzzles: a three-letter tenkey that opens the manhole, a radio
 * with five rotating digits, a lever that switches the radio display, two bottles that need a
 * glove, and a diary. Start binds each named gimmick's DownEvent to a handler here, and locks the
 * inventory until the intro texts finish. The items unlock in a chain: the medicine box shows
 * Item[0], solving the tenkey enables Item[2] (the glove), and the glove clears both bottles and
 * then trades for Item[3]'s bottle item. Tapping the sea map deletes that bottle item and shows
 * text 224. Closing text 224 saves the lever and radio state to PlayerPrefs and fades out to clear
 * the stage.
 */
using UnityEngine;
using System.Collections;

public class GM_St19 : GM_Base
{
    //soket
    [SerializeField] private GameObject[] DiaryObj;//日記
    /// <summary>
    /// The code uses four entries: [0] is shown or hidden with the medicine box, [2] gets its
    /// collider after the tenkey fade, and [3] only gets its collider once both bottles are gone.
    /// </summary>
    [SerializeField] private SpriteRenderer[] Item;						///アイテム
    [SerializeField] private SpriteRenderer ManholeTenkeyObj;//マンホールのテンキー
    [SerializeField] private GameObject TenkeyOkBtn;//テンキー開ける
    [SerializeField] private SpriteRenderer[] TenkeyBtn;//テンキーの数字部分
    /// <summary>
    /// There is one sprite per tenkey column, indexed 0 to 2 like SolveCnt. Each is set to the
    /// TenkeyString entry that the column's count points to.
    /// </summary>
    [SerializeField] private tk2dSprite[] Number;//表示させる数字
    [SerializeField] private GameObject[] Lamp;//LED
    [SerializeField] private GameObject[] BottleObj;						//sojubin
    [SerializeField] private GameObject MapBtn;								//マップ
    [SerializeField] private GameObject[] SeMapObjs;							//海マップ
    [SerializeField] private GameObject ShineObj;

    /// <summary>
    /// This is a lock shared by TenkeyTap and TenkeyClearCheck, so a digit tap and an OK tap cannot
    /// run at the same time.
    /// </summary>
    private bool btnpush = false;			//ボタンタップ用
    //soket
    [SerializeField] private GameObject[] LeverObj;//レバー
    [SerializeField] private GameObject[] RadioDisplayObj;//ラジオの表示部分
    [SerializeField] private GameObject[] RadioMicLamp;//マイクのライト
    /// <summary>
    /// TenkeyTap and RagioTap map these buttons by position: entries 0 to 4 raise digits 0 to 4,
    /// and entries 5 to 9 lower them, since RagioTap uses No + 5 for "B".
    /// </summary>
    [SerializeField] private SpriteRenderer[] RadioBtn;//上下ボタン
    [SerializeField] private tk2dSprite[] RagioNumber;//ラジオ表示数値


    [SerializeField] private GameObject[] SwicthLamp;//スイッチオブジェクト
    private bool radiobtnpush = false;			//ボタンタップ用

    /// <summary>
    /// Each entry is an index into TenkeyString for one column, kept in 0..9 by the wrap checks in
    /// TenkeyTap.
    /// </summary>
    private int[] SolveCnt = new int[3];//解答
    /// <summary>
    /// These are the target indices into TenkeyString for columns 0, 1 and 2, compared one by one
    /// in TenkeyClearCheck.
    /// </summary>
    private int[] AnswerInt = { 2, 5, 0, };//正解
    string[] TenkeyString = { "a", "d", "s", "t", "u", "e", "k", "l", "y", "z" };//テンキーの数値を外に

    /// <summary>
    /// Five radio digits, each 0..9. They are loaded from PlayerPrefs in Start and written back
    /// only when text 224 closes.
    /// </summary>
    private int[] RadioSolveCnt = new int[5];
    /// <summary>
    /// Records the lever position so it can be stored as "true" or "false" under the "leverflg"
    /// key.
    /// </summary>
    private bool leverflg = true;
    // Use this for initialization
    public override void Awake()
    {
        base.Awake();
    }

    public override void Start()
    {
        base.Start();

        SwichBoardObj[0].SetActive(false);
        BoardUpObj[0].SetActive(false);

        SwichBoardObj[1].SetActive(true);
        BoardUpObj[1].SetActive(true);

        toolT.DiaryGet("item_diary_s", false);

        toolB.StageState = 8;//ステージ状態呼び出し
        toolB.StageMove(0);

        //Gimmic_Item
        gimmic_item_group.GetGimmicEvent("Diary0").DownEvent = DiaryChange;
        gimmic_item_group.GetGimmicEvent("Diary1").DownEvent = Diary1Read;

        //Gimmic
        gimmic_group.GetGimmicEvent("ManholeTenkey").DownEvent = ManholeTenkeyUp;
        gimmic_group.GetGimmicEvent("TenkeyBtn0").DownEvent = TenkeyTap0;//テンキー
        gimmic_group.GetGimmicEvent("TenkeyBtn1").DownEvent = TenkeyTap1;//テンキー1
        gimmic_group.GetGimmicEvent("TenkeyBtn2").DownEvent = TenkeyTap2;//テンキー2
        gimmic_group.GetGimmicEvent("TenkeyBtn3").DownEvent = TenkeyTap3;//テンキー下
        gimmic_group.GetGimmicEvent("TenkeyBtn4").DownEvent = TenkeyTap4;//テンキー1下
        gimmic_group.GetGimmicEvent("TenkeyBtn5").DownEvent = TenkeyTap5;//テンキー2下
        gimmic_group.GetGimmicEvent("TenkeyOkBtn").DownEvent = TenkeyOkBtnTap;//テンキーOkボタン

        gimmic_group.GetGimmicEvent("Bottle0").DownEvent = BottleTap0;//骨パズルの瓶
        gimmic_group.GetGimmicEvent("Bottle1").DownEvent = BottleTap1;//骨パズルの瓶

        //Item
        gimmic_group.GetGimmicEvent("Item0").DownEvent = ItemGet0;//漢字
        // Registered on stage_group, while the other three items are on gimmic_group.
        stage_group.GetGimmicEvent("Item1").DownEvent = ItemGet1;//アルファベット
        gimmic_group.GetGimmicEvent("Item2").DownEvent = ItemGet2;//ゴム手袋
        gimmic_group.GetGimmicEvent("Item3").DownEvent = ItemGet3;//マスク

        //Gimmic_Item
        gimmic_item_group.GetGimmicEvent("SeaMap").DownEvent = SeaMapTap;//海マップ

        MedicineBoxUpObj[0].SetActive(true);

        //インベントリウインドウに入ったアイテムの機能を無効化
        for (int i = 0; i < toolT.UseItemBox.Length; i++)
        {
            toolT.UseItemBox[i].collider2D.enabled = false;
        }


        gimmic_group.GetGimmicEvent("Lever0").DownEvent  = LeverTap0;
        gimmic_group.GetGimmicEvent("Lever1").DownEvent  = LeverTap1;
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
        //初期値再現
        string SavedLeverFlg = PlayerPrefs.GetString("leverflg", string.Empty);
        // Only the exact strings "true" or "false" change the scene. Any other stored value,
        // including none, keeps leverflg at its field default and the objects as placed. Each
        // branch sets the same objects as LeverTap0 or LeverTap1, but shows no text.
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
            else if (SavedLeverFlg == "false")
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
        
        
        for (int i = 0; i < RadioSolveCnt.Length; i++)
            {
                // A missing key reads as 0, so a first visit shows 0 on every digit. The digit
                // value's ToString() is used as the sprite name.
                RadioSolveCnt[i] = PlayerPrefs.GetInt("RadioSolveCnt_" + i.ToString(), 0);
                RagioNumber[i].SetSprite(RadioSolveCnt[i].ToString());
            }

       
    }

    public override void StartFeadEnd()
    {
        // Starts the intro text chain that TextUnDisp continues: 218, then 219, then 220.
        NGUIManager.Instance.TextDisp(218);
    }

    /// <summary>
    /// Each closed text number starts the next step. Closing 220 unlocks the inventory and the map
    /// button. Closing 224, which only SeaMapTap shows here, saves the state and starts ClearFead.
    /// </summary>
    public override void TextUnDisp(int TextNo)
    {
        if (TextNo == 218)
        {
            NGUIManager.Instance.TextDisp(219);
        }
        if (TextNo == 219)
        {
            NGUIManager.Instance.TextDisp(220);
        }
        if (TextNo == 220)
        {
            for (int i = 0; i < toolT.UseItemBox.Length; i++)
            {
                toolT.UseItemBox[i].collider2D.enabled = true;
            }
            MapBtn.collider2D.enabled = true;

        }

        if (TextNo == 224)
        {
            // The state is saved before ClearFead starts, so the next Start restores the lever and
            // radio as they were left.
            string NowLeverFlg =leverflg ? "true" : "false";
            PlayerPrefs.SetString("leverflg", NowLeverFlg);
            for (int i = 0; i < RadioSolveCnt.Length; i++)
            {
                PlayerPrefs.SetInt("RadioSolveCnt_" + i.ToString(), RadioSolveCnt[i]);
            }
            StartCoroutine(ClearFead());
        }
    }

    //マップタップ
    private void SeaMapTap()
    {
        // This is the last step of the stage. It removes the bottle item, shows only the first sea
        // map object, and disables the map and inventory colliders so that nothing more can be
        // tapped before text 224 closes.
        NGUIManager.Instance.ItemDelete("item_bottle_s");
        AudioController.Play("アイテムゲット");
        for (int i = 0; i < SeMapObjs.Length; i++)
            SeMapObjs[i].SetActive(false);

        SeMapObjs[0].SetActive(true);
        MapBtn.collider2D.enabled = false;
        for (int i = 0; i < toolT.UseItemBox.Length; i++)
        {
            toolT.UseItemBox[i].collider2D.enabled = false;
        }

        NGUIManager.Instance.TextDisp(224);
    }
 
	/// <summary>
	/// Looks for the glove by scanning inventory slots where ItemPushFlg is set, which assumes
	/// ItemPushFlg and SpriteName are at least as long as ItemBox. With the glove, the tapped
	/// bottle is hidden. Without it, text 222 is shown.
	/// </summary>
	private void BottleTap(int No)
	{
		//インベントリにあるかを判定
		bool glove_flg = false;	//あるかどうか判定用

		//使うアイテム用
		for(int i = 0; i < toolT.ItemBox.Length; i++)
			if(toolT.ItemPushFlg[i])		//もっているかどうか
				if(toolT.SpriteName[i] == "item_glove_s")	//手袋だったら
					glove_flg = true;

		if(glove_flg)
		{
			//手袋を持っている

			BottleObj[No].SetActive(false);	//骨を消す

			TextForcingClose();
		}
		else
		{
			//手袋を持っていない
			NGUIManager.Instance.TextDisp(222);
		}

		//骨がすべて消えた
		if(BottleObj[0].gameObject.activeSelf == false && BottleObj[1].gameObject.activeSelf == false)
		{
            Item[3].collider2D.enabled = true;
		}
	}
	
	//骨1つ
    private void BottleTap0()
    {
		BottleTap(0);
    }
	//骨2つ
	private void BottleTap1()
	{
		BottleTap(1);
	}




    /// <summary>
    /// Runs after a correct tenkey answer. It hides the close button and locks the inventory, waits
    /// 0.5 s, closes the gimmick view, and waits another 0.5 s. It then opens the manhole with
    /// GimmicName "Manhole" and unlocks the inventory. Last, it fades the tenkey out and only then
    /// enables the glove.
    /// </summary>
    private IEnumerator ManholeTenkeyClear()
    {//消える過程の演出
        toolB.UpCloseBtn.SetActive(false);
        for (int i = 0; i < toolT.UseItemBox.Length; i++)
        {
            toolT.UseItemBox[i].collider2D.enabled = false;
        }
        yield return new WaitForSeconds(0.5f);
        NGUIManager.Instance.GimmicUnDisp();
        toolB.UpCloseBtn.SetActive(false);
        yield return new WaitForSeconds(0.5f);

        ManholeCoverTap();

        toolB.UpCloseBtn.SetActive(true);
        GimmicName = "Manhole";
        for (int i = 0; i < toolT.UseItemBox.Length; i++)
        {
            toolT.UseItemBox[i].collider2D.enabled = true;
        }
        StartCoroutine(ManholeCoverMove());

        // diff starts at 0, and alpha goes from 1 to 0 over one second. The loop runs one extra
        // frame once diff passes 1, and because Mathf.Lerp clamps t, that frame sets alpha to
        // exactly 0.
        float starttime = Time.timeSinceLevelLoad;//時間
        float diff = Time.timeSinceLevelLoad - starttime;//時間差分

        float interval = 1.0f;
        while (diff <= interval)
        {
            diff = Time.timeSinceLevelLoad - starttime;
            float alpha = Mathf.Lerp(1.0f, 0.0f, diff / interval);
            ManholeTenkeyObj.color = new Color(1.0f, 1.0f, 1.0f, alpha);
            yield return null;
        }

        Item[2].collider2D.enabled = true;
    }

    //答え合わせ
    private IEnumerator TenkeyClearCheck()
    {
        // A tap while another tenkey action is running is dropped, not queued.
        if (btnpush == false)
            btnpush = true;
        else
            yield break;
        AudioController.Play("テンキー");
        int clearnum = 0;

        //正解に当てはまっているか
        for (int i = 0; i < AnswerInt.Length; i++)
            if (SolveCnt[i] == AnswerInt[i]) clearnum++;

        if (clearnum == AnswerInt.Length)
        {//クリアしている

            ManholeTenkeyObj.collider2D.enabled = false;
            Lamp[0].SetActive(false);
            Lamp[1].SetActive(true);
            TenkeyOkBtn.collider2D.enabled = false;
            for (int i = 0; i < TenkeyBtn.Length; i++)
                TenkeyBtn[i].collider2D.enabled = false;

            AudioController.Play("正解");
            StartCoroutine(ManholeTenkeyClear());
        }
        else
        {//不正解
            AudioController.Play("不正解");
            NGUIManager.Instance.TextDisp((int)CSVData3.Conversation.TenkeyDifferent);
            // The lock is released only on a wrong answer. After a correct one btnpush stays true,
            // so all later digit and OK taps return at once.
            btnpush = false;
        }
    }
    //テンキーあける
    private void TenkeyOkBtnTap()
    {
        StartCoroutine(TenkeyClearCheck());
    }
    //テンキー押す
    private IEnumerator TenkeyTap(int No, string Place)
    {
        if (btnpush == false)
            btnpush = true;
        else
            yield break;
        AudioController.Play("テンキー");

        // btnno is the button's position in TenkeyBtn: top buttons are 0 to 2 and bottom buttons
        // are 3 to 5. It is used only to keep the tapped button's collider enabled.
        int btnno = No;//場所も判定

        if (Place == "B")//下の場所
            btnno = No + 3;

        for (int i = 0; i < TenkeyBtn.Length; i++)
            if (i != btnno)
                TenkeyBtn[i].collider2D.enabled = false;

        TextForcingClose();

        if (Place == "T")
            SolveCnt[No]++;//カウント増やす

        if (Place == "B")
            SolveCnt[No]--;//カウント減らす

        // The count wraps in both directions. For example, 9 + 1 = 10 equals TenkeyString.Length
        // and becomes 0, and 0 - 1 = -1 becomes 9.
        if (SolveCnt[No] == TenkeyString.Length)
            SolveCnt[No] = 0;

        if (SolveCnt[No] == -1)
            SolveCnt[No] = TenkeyString.Length - 1;

        Number[No].SetSprite(TenkeyString[SolveCnt[No]]);


        // Every button stays disabled for 0.15 s, which spaces taps out before the lock and the
        // colliders are released.
        yield return new WaitForSeconds(0.15f);

        btnpush = false;
        for (int i = 0; i < TenkeyBtn.Length; i++)
            TenkeyBtn[i].collider2D.enabled = true;
    }
    private void TenkeyTap0()
    {
        StartCoroutine(TenkeyTap(0,"T"));
    }
    private void TenkeyTap1()
    {
        StartCoroutine(TenkeyTap(1,"T"));
    }
    private void TenkeyTap2()
    {
        StartCoroutine(TenkeyTap(2,"T"));
    }
    private void TenkeyTap3()
    {
        StartCoroutine(TenkeyTap(0,"B"));
    }
    private void TenkeyTap4()
    {
        StartCoroutine(TenkeyTap(1,"B"));
    }
    private void TenkeyTap5()
    {
        StartCoroutine(TenkeyTap(2,"B"));
    }

    private void ManholeTenkeyUp()
    {

    }

   
    public override void MedicineBoxUpTap0()
    {
        // Opening the box shows the kanji memo and makes it tappable. MedicineBoxUpTap1 hides it
        // again.
        base.MedicineBoxUpTap0();

       
        Item[0].enabled = true;
        Item[0].collider2D.enabled = true;
    }
    public override void MedicineBoxUpTap1()
    {
        base.MedicineBoxUpTap1();


        Item[0].enabled = false;
        Item[0].collider2D.enabled = false;
    }
    //----------------------------------
    private IEnumerator RagioTap(int No, string Place)
    {
        // This works like TenkeyTap but uses radiobtnpush as its own lock and a fixed range of 10,
        // so the radio and the tenkey do not block each other.
        if (radiobtnpush == false)
            radiobtnpush = true;
        else
            yield break;
        AudioController.Play("テンキー");

        int btnno = No;//場所も判定

        if (Place == "B")//下の場所
            btnno = No + 5;

        for (int i = 0; i < RadioBtn.Length; i++)
            if (i != btnno)
                RadioBtn[i].collider2D.enabled = false;

        TextForcingClose();

        if (Place == "T")
            RadioSolveCnt[No]++;//カウント増やす

        if (Place == "B")
            RadioSolveCnt[No]--;//カウント減らす

        // The value wraps: 9 up becomes 0, and 0 down becomes 9. The sprite name is the number as
        // text.
        if (RadioSolveCnt[No] == 10)
            RadioSolveCnt[No] = 0;

        if (RadioSolveCnt[No] == -1)
            RadioSolveCnt[No] = 10 - 1;

        RagioNumber[No].SetSprite(RadioSolveCnt[No].ToString());


        yield return new WaitForSeconds(0.15f);

        radiobtnpush = false;
        for (int i = 0; i < RadioBtn.Length; i++)
            RadioBtn[i].collider2D.enabled = true;
    }

    private void RagioTap0()
    {
        StartCoroutine(RagioTap(0, "T"));
    }
    private void RagioTap1()
    {
        StartCoroutine(RagioTap(1, "T"));
    }
    private void RagioTap2()
    {
        StartCoroutine(RagioTap(2, "T"));
    }
    private void RagioTap3()
    {
        StartCoroutine(RagioTap(3, "T"));
    }
    private void RagioTap4()
    {
        StartCoroutine(RagioTap(4, "T"));
    }
    private void RagioTap5()
    {
        StartCoroutine(RagioTap(0, "B"));
    }
    private void RagioTap6()
    {
        StartCoroutine(RagioTap(1, "B"));
    }
    private void RagioTap7()
    {
        StartCoroutine(RagioTap(2, "B"));
    }
    private void RagioTap8()
    {
        StartCoroutine(RagioTap(3, "B"));
    }
    private void RagioTap9()
    {
        StartCoroutine(RagioTap(4, "B"));
    }
    
    //切り替わった
    private void LeverTap0()
    {
        // Switches to the state stored as "true": the second lever and lamp objects, the first
        // display object, and the mic lamp.
        AudioController.Play("正解");
        leverflg = true;
        LeverObj[0].SetActive(false);
        LeverObj[1].SetActive(true);
        SwicthLamp[0].SetActive(false);
        SwicthLamp[1].SetActive(true);
        RadioDisplayObj[0].SetActive(true);
        RadioDisplayObj[1].SetActive(false);
        RadioMicLamp[0].SetActive(true);
        NGUIManager.Instance.TextDisp(194);
    }

    //切り替える前
    private void LeverTap1()
    {
        // The reverse of LeverTap0. It shows the first lever and lamp, the second display, turns
        // off the mic lamp, and stores false.
        AudioController.Play("正解");
        leverflg = false;
        LeverObj[0].SetActive(true);
        LeverObj[1].SetActive(false);
        SwicthLamp[0].SetActive(true);
        SwicthLamp[1].SetActive(false);
        RadioDisplayObj[0].SetActive(false);
        RadioDisplayObj[1].SetActive(true);
        RadioMicLamp[0].SetActive(false);
        NGUIManager.Instance.TextDisp(234);
    }
    

    /// <summary>
    /// 日記	　挟んで読むように
    /// </summary>
    private void DiaryChange()
    {
        // Swaps the diary in the scene for the open one. Tapping the open one (Diary1Read) shows
        // the diary pages.
        AudioController.Play("ページめくり");
        DiaryObj[0].SetActive(false);//挟んでいる日記

        DiaryObj[1].SetActive(true);//読んでいる日記
    }
    private void Diary1Read()
    {
        AudioController.Play("ページめくり");
        NGUIManager.Instance.DiaryPageDisp();
    }

    //アイテムが戻された
    public override void GimmicItemUnDisp(string Name)
    {
        //ステージ側
        if (Name == "item_diary_s")
        {//日記
            // When the diary item goes back to the inventory, the diary in the scene returns to
            // its closed state, so DiaryChange can run again.
            DiaryObj[0].SetActive(true);
            DiaryObj[1].SetActive(false);
        }
    }

    //ここよりしたアイテム獲得処理

    //漢字メモ//解答で使う
    private void ItemGet0()
    {
        Item[0].gameObject.SetActive(false);
        NGUIManager.Instance.ItemGet("item_memo_kanji_s");
        NGUIManager.Instance.TextDisp(95);
    }
    //アルファベットメモ//解答で使う
    private void ItemGet1()
    {
        Item[1].gameObject.SetActive(false);
        NGUIManager.Instance.ItemGet("item_memo_alphabet_s");
        NGUIManager.Instance.TextDisp(95);
    }

    //ゴム手袋//解答で使う
    private void ItemGet2()
    {
        Item[2].gameObject.SetActive(false);
        NGUIManager.Instance.ItemGet("item_glove_s");
        NGUIManager.Instance.TextDisp(221);
    }

    //マスク//解答で使う
    private void ItemGet3()
    {
        // Uses the same glove scan as BottleTap. With the glove, this hides the item and its
        // shine, and swaps the glove in the inventory for the bottle item that SeaMapTap later
        // deletes.
        bool glove_flg = false;	//あるかどうか判定用

        //使うアイテム用
        for (int i = 0; i < toolT.ItemBox.Length; i++)
            if (toolT.ItemPushFlg[i])		//もっているかどうか
                if (toolT.SpriteName[i] == "item_glove_s")	//手袋だったら
                    glove_flg = true;

        if (glove_flg)
        {
            //手袋を持っている


            Item[3].gameObject.SetActive(false);
            ShineObj.SetActive(false);
            NGUIManager.Instance.ItemDelete("item_glove_s");
            NGUIManager.Instance.ItemGet("item_bottle_s");
            NGUIManager.Instance.TextDisp(223);
        }
        else
        {
            //手袋を持っていない
            NGUIManager.Instance.TextDisp(222);
        }
    }
}
