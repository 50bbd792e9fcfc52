/*
 * Runs one stage's puzzle scene. Start binds each tappable gimmick name to a handler and locks
 * item and navigation input. After the fade-in, a virus overlay fades up and starts a chain of
 * texts from 165 to 178, and the end of that chain restores input. The player picks up a book, a
 * key and a final item; using the selected key on the closed bag opens it, and a four-button
 * keypad that receives R, B, T, R, R opens the box and makes the shelf the current gimmick. Taking
 * the final item locks input again, and dismissing its text 182 starts the clear fade.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GM_St14 : GM_Base {

    public override void Awake()
    {
        base.Awake();
    }

    [SerializeField]
    private GameObject[] DiaryObj;
    [SerializeField]
    private SpriteRenderer[] Item;
    [SerializeField]
    private GameObject[] BookObj;
    [SerializeField]
    private SpriteRenderer SokoHaisenBoxTenkeyObj;
    [SerializeField]
    private GameObject SokoHaisenBoxOpenObj;
    [SerializeField]
    private GameObject TenkeyOkBtn;
    [SerializeField]
    private SpriteRenderer[] TenkeyBtn;
    /// <summary>
    /// Entered symbols, one slot per press; an empty string marks an unfilled slot, so a partial
    /// entry never matches AnswerString.
    /// </summary>
    private string[] SolveString = new string[]{"","","","",""};
    /// <summary>
    /// Expected sequence; with the mapping in TenkeyTap0–3 (T, R, B, L for buttons 0–3) it is
    /// entered as buttons 1, 2, 0, 1, 1.
    /// </summary>
    private string[] AnswerString = new string[] { "R" ,"B","T","R","R"};
    /// <summary>
    /// Index of the next slot to fill in SolveString; it runs from 0 to 6 and is reset to 0 on a
    /// sixth press or a failed check.
    /// </summary>
    private int SolveCnt;
    [SerializeField]
    private GameObject[] Lamp;

    //スタート関数
    public override void Start()
    {
        base.Start();

        toolT.DiaryGet("item_diary_s", false);

        //移動情報
        toolB.StageState = 7;
        toolB.StageMove(0);

        //引数代入

        stage_group.GetGimmicEvent("Rock").DownEvent = RockTap;

        gimmic_item_group.GetGimmicEvent("Diary0").DownEvent = DiaryChange;

        gimmic_item_group.GetGimmicEvent("Diary1").DownEvent = Diary1Read;

        stage_group.GetGimmicEvent("Bag").DownEvent = BagUp;

        gimmic_item_group.GetGimmicEvent("Book0").DownEvent = BookTap0;

        gimmic_item_group.GetGimmicEvent("Book1").DownEvent = BookTap1;

        gimmic_group.GetGimmicEvent("SokoHaisenBoxTenkey").DownEvent = SokoHaisenBoxTenkeyUp;

        gimmic_group.GetGimmicEvent("BagClose").DownEvent = BagCloseTap;

        gimmic_group.GetGimmicEvent("TenkeyBtn0").DownEvent = TenkeyTap0;

        gimmic_group.GetGimmicEvent("TenkeyBtn1").DownEvent = TenkeyTap1;

        gimmic_group.GetGimmicEvent("TenkeyBtn2").DownEvent = TenkeyTap2;

        gimmic_group.GetGimmicEvent("TenkeyBtn3").DownEvent = TenkeyTap3;

        gimmic_group.GetGimmicEvent("TenkeyOkBtn").DownEvent = TenkeyOkBtnTap;

        // All four nails share one handler, so any nail shows the same text.
        gimmic_group.GetGimmicEvent("BoardNail0").DownEvent = BoardNailTap;

        gimmic_group.GetGimmicEvent("BoardNail1").DownEvent = BoardNailTap;

        gimmic_group.GetGimmicEvent("BoardNail2").DownEvent = BoardNailTap;

        gimmic_group.GetGimmicEvent("BoardNail3").DownEvent = BoardNailTap;

        gimmic_group.GetGimmicEvent("Item0").DownEvent = ItemGet0;
        
        gimmic_group.GetGimmicEvent("Item1").DownEvent = ItemGet1;
        
        gimmic_group.GetGimmicEvent("Item2").DownEvent = ItemGet2;

        //有効化処理
        MedicineBoxUpObj[0].SetActive(true);
        // Item boxes stay untappable until the intro text chain reaches 178 in TextUnDisp.
        for(int i=0; i < toolT.UseItemBox.Length; i++)
        {
            toolT.UseItemBox[i].collider2D.enabled = false;
        }
    }

    /// <summary>
    /// Called when the stage fade-in ends; the overlay coroutine then starts the intro text itself.
    /// </summary>
    public override void StartFeadEnd()
    {
        StartCoroutine(VirusDisp());
    }

    //テキスト表示後の処理
    public override void TextUnDisp(int TextNo)
    {
        // Each dismissed text from 165 to 177 shows the next one, so the intro plays as one chain;
        // the checks are separate ifs, but each number matches at most one.
        if(TextNo == 165){
            NGUIManager.Instance.TextDisp(166);
        }
        if (TextNo == 166)
        {
            NGUIManager.Instance.TextDisp(167);
        }
        if (TextNo == 167)
        {
            NGUIManager.Instance.TextDisp(168);
        }
        if (TextNo == 168)
        {
            NGUIManager.Instance.TextDisp(169);
        }
        if (TextNo == 169)
        {
            // The overlay fades out in parallel while text 170 is shown, midway through the chain.
            StartCoroutine(VirusUnDisp());
            NGUIManager.Instance.TextDisp(170);
        }
        if (TextNo == 170)
        {
            NGUIManager.Instance.TextDisp(171);
        }
        if (TextNo == 171)
        {
            NGUIManager.Instance.TextDisp(172);
        }
        if (TextNo == 172)
        {
            NGUIManager.Instance.TextDisp(173);
        }
        if (TextNo == 173)
        {
            NGUIManager.Instance.TextDisp(174);
        }
        if (TextNo == 174)
        {
            NGUIManager.Instance.TextDisp(175);
        }
        if (TextNo == 175)
        {
            NGUIManager.Instance.TextDisp(176);
        }
        if (TextNo == 176)
        {
            NGUIManager.Instance.TextDisp(177);
        }
        if (TextNo == 177)
        {
            NGUIManager.Instance.TextDisp(178);
        }
        if (TextNo == 178)
        {
            // End of the intro: item boxes, left and right arrows and the map button become usable
            // again, undoing the lock from Start.
            for (int i = 0; i < toolT.UseItemBox.Length; i++)
            {
                toolT.UseItemBox[i].collider2D.enabled = true;
            }
            toolB.RightBtn.collider2D.enabled = true;
            toolB.RightBtn.GetComponent<UISprite>().enabled = true;
            toolB.LeftBtn.collider2D.enabled = true;
            toolB.LeftBtn.GetComponent<UISprite>().enabled = true;
            MapBtn.collider2D.enabled = true;
        }
        // 182 is the text shown by ItemGet2, so dismissing it ends the stage.
        if (TextNo == 182)
        {
            NGUIManager.Instance.GimmicUnDisp();
            StartCoroutine(ClearFead());
        }
    }

    [SerializeField]
    private GameObject VirusObj;
    [SerializeField]
    private SpriteRenderer VirusUp;
    [SerializeField]
    private SpriteRenderer VirusUpBG;
    [SerializeField]
    private SpriteRenderer VirusUpBG500;
    /// <summary>
    /// Fades the overlay in over 0.3 s of level time: the main and 500 sprites go from 0 to 1 and
    /// the background from 0 to 0.7. Mathf.Lerp clamps t, so the last frame, where diff has passed
    /// 0.3, lands exactly on the end values; at diff 0.15, for example, alpha is 0.5 and the
    /// background 0.35.
    /// </summary>
    IEnumerator VirusDisp()
    {
        AudioController.Play("アップ");
        VirusObj.SetActive(true);
        float starttime = Time.timeSinceLevelLoad;
        float diff = Time.timeSinceLevelLoad - starttime;
        float interval = 0.3f;
        while(diff <= interval)
        {
            diff = Time.timeSinceLevelLoad - starttime;
            float alpha = Mathf.Lerp(0,1,diff / interval);
            float alpha1 = Mathf.Lerp(0, 0.7f, diff / interval);
            VirusUp.SetColor(alpha);
            VirusUpBG.SetColor(alpha1);
            VirusUpBG500.SetColor(alpha);
            yield return null;
        }
        // Text 165 starts the intro chain handled in TextUnDisp.
        NGUIManager.Instance.TextDisp(165);
    }
    /// <summary>
    /// Reverse of VirusDisp; the object is deactivated only after the fade has reached zero.
    /// </summary>
    IEnumerator VirusUnDisp()
    {
        AudioController.Play("アップ");
        float starttime = Time.timeSinceLevelLoad;
        float diff = Time.timeSinceLevelLoad - starttime;
        float interval = 0.3f;
        while (diff <= interval)
        {
            diff = Time.timeSinceLevelLoad - starttime;
            float alpha = Mathf.Lerp(1, 0, diff / interval);
            float alpha1 = Mathf.Lerp(0.7f, 0, diff / interval);
            VirusUp.SetColor(alpha);
            VirusUpBG.SetColor(alpha1);
            VirusUpBG500.SetColor(alpha);
            yield return null;
        }
        VirusObj.SetActive(false);
    }

    [SerializeField]
    private GameObject[] BagObj;
    [SerializeField]
    private GameObject MapBtn;
    /// <summary>
    /// Opens the bag only when the currently selected item is the key. The loop runs to ItemBox's
    /// length but reads ItemPushFlg and SpriteName, so those arrays must be at least as long.
    /// </summary>
    void BagCloseTap()
    {
        bool isKey = false;
        for(int i = 0; i < toolT.ItemBox.Length; i++)
        {
            if (toolT.ItemPushFlg[i])
            {
                if(toolT.SpriteName[i] == "item_key_01_s")
                {
                    isKey = true;
                    break;
                }
            }
        }
        if (isKey)
        {
            AudioController.Play("鍵");
            BagObj[0].SetActive(false);
            BagObj[1].SetActive(true);
            // The key is consumed, so it can be used once.
            NGUIManager.Instance.ItemDelete("item_key_01_s");
        }
        else
        {
            // Without the key selected, text 181 is shown and the bag stays closed.
            NGUIManager.Instance.TextDisp(181);
        }
    }

    /// <summary>
    /// Plays the box opening: input is blocked and the gimmick view closes after 0.5 s. After
    /// another 0.5 s the keypad sprite is replaced by the open box, the close button returns and
    /// the current gimmick becomes the shelf, and then item boxes are enabled again.
    /// </summary>
    IEnumerator SokoHaisenBoxTenkeyClear()
    {
        toolB.UpCloseBtn.SetActive(false);
        for (int i = 0; i < toolT.UseItemBox.Length; i++)
        {
            toolT.UseItemBox[i].collider2D.enabled = false;
        }
        yield return new WaitForSeconds(0.5f);
        NGUIManager.Instance.GimmicUnDisp();
        toolB.UpCloseBtn.SetActive(false);
        yield return new WaitForSeconds(0.5f);
        AudioController.Play("正解");
        SokoHaisenBoxTenkeyObj.enabled = false;
        SokoHaisenBoxOpenObj.SetActive(true);
        toolB.UpCloseBtn.SetActive(true);
        GimmicName = "SokoShelf";
        for (int i = 0; i < toolT.UseItemBox.Length; i++)
        {
            toolT.UseItemBox[i].collider2D.enabled = true;
        }
    }
    
    /// <summary>
    /// Lock shared by TenkeyTap and TenkeyClearCheck; while it is true, any new press or OK tap
    /// exits at once. It stays true after a correct entry, which keeps the keypad locked from then
    /// on.
    /// </summary>
    private bool btnpush = false;
    //テンキークリアチェック
    IEnumerator TenkeyClearCheck()
    {
        // The check is ignored while a key press is still in progress.
        if (!btnpush)
        {
            btnpush = true;
        }
        else
        {
            yield break;
        }
        AudioController.Play("テンキー");
        int clearnum = 0;
        // Counts matches slot by slot, and all five must match. For example, the entry R,B,T,R,L
        // gives 4 and fails; an entry of four presses leaves slot 4 empty and fails too.
        for (int i = 0; i < AnswerString.Length; i++)
        {
            if (SolveString[i] == AnswerString[i])
            {
                clearnum++;
            }
        }
        if (clearnum == AnswerString.Length)
        {
            // Disabling the box, the OK button and every key collider, with btnpush left true,
            // stops all further input on the solved keypad.
            SokoHaisenBoxTenkeyObj.collider2D.enabled = false;
            Lamp[0].SetActive(false);
            Lamp[1].SetActive(true);
            TenkeyOkBtn.collider2D.enabled = false;
            for(int i = 0; i < TenkeyBtn.Length; i++)
            {
                TenkeyBtn[i].collider2D.enabled = false;
            }
            AudioController.Play("正解");
            StartCoroutine(SokoHaisenBoxTenkeyClear());
        }
        else
        {
            // Wrong entry: the text is shown, the lock is released and all slots are cleared, so
            // the next press starts at slot 0.
            NGUIManager.Instance.TextDisp((int)CSVData3.Conversation.TenkeyDifferent);
            btnpush = false;
            SolveCnt = 0;
            for (int i = 0; i < SolveString.Length; i++)
            {
                SolveString[i] = "";
            }
        }
    }
    void TenkeyOkBtnTap()
    {
        StartCoroutine(TenkeyClearCheck());

    }

    /// <summary>
    /// Handles one key press. The other keys are disabled, the symbol goes into the next slot, and
    /// after 0.15 s the lock is released.
    /// </summary>
    IEnumerator TenkeyTap(int No,string Place)
    {
        if (!btnpush)
        {
            btnpush = true;
        }
        else
        {
            yield break;
        }
        AudioController.Play("テンキー");
        for (int i = 0; i < TenkeyBtn.Length; i++)
        {
            if (i != No)
            {
                TenkeyBtn[i].collider2D.enabled = false;
            }
        }
        TextForcingClose();
        // This guard keeps a press after the fifth from writing past the array.
        if (SolveCnt < SolveString.Length)
        {
            SolveString[SolveCnt] = Place;
        }
        SolveCnt = SolveCnt + 1;
        // A sixth press without OK resets the entry: SolveCnt goes from 5 to 6 and nothing is
        // stored, then it returns to 0 with all slots cleared, so that press itself is discarded.
        if (SolveCnt == SolveString.Length + 1)
        {
            SolveCnt = 0;
            for (int i = 0; i < SolveString.Length; i++)
            {
                SolveString[i] = "";
            }
        }
        // A short delay before all four keys are enabled again, so quick repeated taps are
        // ignored.
        yield return new WaitForSeconds(0.15f);
        btnpush = false;
        for (int i = 0; i < TenkeyBtn.Length; i++)
        {
            TenkeyBtn[i].collider2D.enabled = true;
        }
    }
    /// <summary>
    /// Button-to-symbol mapping: 0 is T, 1 is R, 2 is B, 3 is L; AnswerString uses these symbols.
    /// </summary>
    void TenkeyTap0()
    {
        StartCoroutine(TenkeyTap(0,"T"));
    }
    void TenkeyTap1()
    {
        StartCoroutine(TenkeyTap(1,"R"));
    }
    void TenkeyTap2()
    {
        StartCoroutine(TenkeyTap(2,"B"));
    }
    void TenkeyTap3()
    {
        StartCoroutine(TenkeyTap(3,"L"));
    }
    void SokoHaisenBoxTenkeyUp()
    { 
    }
    /// <summary>
    /// Turns to the second page and shows its text; BookTap1 turns back.
    /// </summary>
    void BookTap0()
    {
        AudioController.Play("ページめくり");
        BookObj[0].SetActive(false);
        BookObj[1].SetActive(true);
        NGUIManager.Instance.TextDisp(179);
    }
    void BookTap1()
    {
        AudioController.Play("ページめくり");
        BookObj[0].SetActive(true);
        BookObj[1].SetActive(false);
        // Closing the text and showing the item close button lets the player leave from the first
        // page.
        TextForcingClose();
        toolB.UpItemCloseBtn.SetActive(true);
    }
    void BagUp()
    { 
    }
    public override void RagioTap()
    {
        NGUIManager.Instance.TextDisp(261);
    }
    void BoardNailTap()
    {
        NGUIManager.Instance.TextDisp(186);
    }
    void RockTap()
    {
        NGUIManager.Instance.TextDisp((int)CSVData3.Conversation.Pise0044);
    }
    void DiaryChange()
    {
        AudioController.Play("ページめくり");
        DiaryObj[0].SetActive(false);
        DiaryObj[1].SetActive(true);
    }
    void Diary1Read()
    {
        AudioController.Play("ページめくり");
        NGUIManager.Instance.DiaryPageDisp();
    }

    /// <summary>
    /// Remembers the shown item; reopening the book while its second page is still active shows
    /// that page's text 179 again.
    /// </summary>
    public override void GimmicItemDisp(string Name)
    {
        GimmicItemName = Name;
        if (Name == "item_book_01_s")
        {
            if (BookObj[1].activeSelf)
            {
                NGUIManager.Instance.TextDisp(179);
            }
        }
    }
    public override void GimmicItemUnDisp(string Name)
    {
        // Closing the diary resets it to its first page for the next viewing.
        if (Name == "item_diary_s")
        {
            DiaryObj[0].SetActive(true);
            DiaryObj[1].SetActive(false);
        }
    }
    /// <summary>
    /// Each pickup hides its scene sprite, adds the item and shows its text; the key from ItemGet1
    /// is what BagCloseTap checks for.
    /// </summary>
    void ItemGet0()
    {
        Item[0].gameObject.SetActive(false);
        NGUIManager.Instance.ItemGet("item_book_01_s");
        NGUIManager.Instance.TextDisp(120);
    }
    void ItemGet1()
    {
        Item[1].gameObject.SetActive(false);
        NGUIManager.Instance.ItemGet("item_key_01_s");
        NGUIManager.Instance.TextDisp(180);
    }
    [SerializeField]
    private GameObject UpBag;
    [SerializeField]
    private GameObject UpMike;
    /// <summary>
    /// Final pickup: navigation, the map button and item boxes are locked as in Start, the bag view
    /// is replaced by the mike view, and text 182 leads TextUnDisp into the clear fade.
    /// </summary>
    void ItemGet2()
    {
        AudioController.Play("アイテムゲット");
        Item[2].gameObject.SetActive(false);
        MapBtn.collider2D.enabled = false;
        for (int i = 0; i < toolT.UseItemBox.Length; i++)
        {
            toolT.UseItemBox[i].collider2D.enabled = false;
        }
        toolB.LeftBtn.collider2D.enabled = false;
        toolB.RightBtn.collider2D.enabled = false;
        toolB.LeftBtn.GetComponent<UISprite>().enabled = false;
        toolB.RightBtn.GetComponent<UISprite>().enabled = false;
        UpBag.SetActive(false);
        UpMike.SetActive(true);
        NGUIManager.Instance.TextDisp(182);
    }
}
