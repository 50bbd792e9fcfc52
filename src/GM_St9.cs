/*
 * Runs one stage's puzzle flow on top of GM_Base. Start wires tap handlers from three gimmick
 * groups and keeps the item slots unclickable until the opening text closes. Taking Item0 enables
 * the book gimmick, whose four taps slide books aside and allow the Item2 memo to be taken; using
 * the flask on the hint fades it in and swaps the memo items. A five-press direction keypad,
 * guarded by the shared btnpush flag, opens the book box once SolveString matches AnswerString.
 * Taking Item3 disables the map, item slots and side arrows, then texts 101 and 102 lead into
 * ClearFead.
 */
using UnityEngine;
using System.Collections;

public class GM_St9 : GM_Base {
    [SerializeField]
    private GameObject[] DiaryObj;		//本.アイテム＆ギミック ⇒ 0:開く前 , 1:開いた後
    [SerializeField]
    private SpriteRenderer[] Item;
    [SerializeField]
    private GameObject BookBoxObj;		//本置き場
    [SerializeField]
    private GameObject BookObj;			//本
    [SerializeField]
    private GameObject[] BookObjs;		//動く本
    /// <summary>
    /// Counts taps on BookObj and indexes both BookObjs and BookObjPos; it stops at 4 because
    /// BookTap disables the collider once it equals BookObjPos.Length.
    /// </summary>
    private int BookObjCnt;				//動いたの本の数
    /// <summary>
    /// Target local x for each moving book, used in order, one per tap.
    /// </summary>
    private float[] BookObjPos = new float[]{-1.03f, -1.38f, -1.64f, -1.76f};	//ポジション情報
    [SerializeField]
    private SpriteRenderer HintObj;		//ヒント

    [SerializeField]
    private SpriteRenderer BookBoxTenkey0Obj;	//テンキー0
    [SerializeField]
    private GameObject BookBoxTenkey1Obj;		//テンキー1
    [SerializeField]
    private GameObject BookBoxTenkeyOpenObj;	//テンキーを押した後
    [SerializeField]
    private GameObject TenkeyOkBtn;
    [SerializeField]
    private SpriteRenderer[] TenkeyBtn;
    
    private int SolveCnt;
    /// <summary>
    /// Filled slot by slot from keypad presses; TenkeyClearCheck needs all five slots equal to
    /// AnswerString.
    /// </summary>
    private string[] SolveString = new string[]{string.Empty,string.Empty,string.Empty,string.Empty,string.Empty};
    /// <summary>
    /// With buttons 0 to 3 entering T, R, B, L, the matching sequence is buttons 1, 3, 0, 2, 2.
    /// </summary>
    private string[] AnswerString = new string[]{"R","L","T","B","B"};
    [SerializeField]
    private GameObject[] Lamp;
    
    private bool BookTenkeyClearFlg;
    private bool BookOpenFlg;
    
    [SerializeField]
    private GameObject MapBtn;					//Mapボタン復帰用
    
    [SerializeField]
    private GameObject ShineObj;				//ひかる演出
	/// <summary>
	/// Shared by TenkeyTap and TenkeyClearCheck, so a press while another is still being handled
	/// exits at once; after a correct answer it stays true and later presses do nothing.
	/// </summary>
	private bool btnpush;						//同時押し防止用
	/// <summary>
	/// Set by BookTap after all four books have moved; ItemGet2 only hands out the memo once it is
	/// true.
	/// </summary>
	private bool item2getflg;

    public override void Awake()
    {
        base.Awake();
    }

	public override void Start(){
		base.Start();
		
        toolT.DiaryGet("item_diary_s",false);

        toolB.StageState = 6;

        toolB.StageMove(0);

		stage_group.GetGimmicEvent("Door").DownEvent = DoorTap;
		stage_group.GetGimmicEvent("Rock").DownEvent = RockTap;
        
        gimmic_item_group.GetGimmicEvent("Diary0").DownEvent = DiaryChange;
        gimmic_item_group.GetGimmicEvent("Diary1").DownEvent = Diary1Read;
        
        gimmic_item_group.GetGimmicEvent("BookBox").DownEvent = BookBoxTap;
        gimmic_item_group.GetGimmicEvent("BookBoxTenkey0").DownEvent = BookBoxTenkeyUp;
        
        gimmic_group.GetGimmicEvent("BookObj").DownEvent = BookTap;
        
        gimmic_item_group.GetGimmicEvent("TenkeyBtn0").DownEvent = TenkeyTap0;
        gimmic_item_group.GetGimmicEvent("TenkeyBtn1").DownEvent = TenkeyTap1;
        gimmic_item_group.GetGimmicEvent("TenkeyBtn2").DownEvent = TenkeyTap2;
        gimmic_item_group.GetGimmicEvent("TenkeyBtn3").DownEvent = TenkeyTap3;
        gimmic_item_group.GetGimmicEvent("TenkeyOkBtn").DownEvent = TenkeyOkBtnTap;
        
        gimmic_item_group.GetGimmicEvent("Hint").DownEvent = HintTap;
        
        gimmic_group.GetGimmicEvent("Item0").DownEvent = ItemGet0;
        gimmic_group.GetGimmicEvent("Item1").DownEvent = ItemGet1;
        gimmic_group.GetGimmicEvent("Item2").DownEvent = ItemGet2;
        gimmic_item_group.GetGimmicEvent("Item3").DownEvent = ItemGet3;
        
        MedicineBoxUpObj[0].SetActive(true);

        // The slots stay disabled until text 119, shown by StartFeadEnd, is closed; TextUnDisp
        // then re-enables them together with the map button.
        for(int i = 0; i < toolT.UseItemBox.Length;i++){
            toolT.UseItemBox[i].collider2D.enabled = false;
        }

	}

	public override void StartFeadEnd(){
        NGUIManager.Instance.TextDisp(119);
	}

	/// <summary>
	/// Chains the ending texts: ItemGet3 shows 101, closing it shows 102, and closing 102 starts
	/// ClearFead.
	/// </summary>
	public override void TextUnDisp(int TextNo){
        if(TextNo == 119){
            for(int i = 0;i < toolT.UseItemBox.Length;i++){
                toolT.UseItemBox[i].collider2D.enabled = true;
            }
            MapBtn.collider2D.enabled = true;
        }
        if(TextNo == 101){
            NGUIManager.Instance.TextDisp(102);
        }
        if(TextNo == 102){
            StartCoroutine(ClearFead());
        }
	}

    private IEnumerator HintDisp()
    {		
        // The hint collider and item slots are off for the whole fade, so HintTap cannot fire
        // again and no slot can be used; the flask item is removed right away.
        HintObj.collider2D.enabled = false;

        NGUIManager.Instance.ItemDelete("item_flask_s");
        toolB.UpItemCloseBtn.SetActive(false);
        for (int i = 0; i < toolT.UseItemBox.Length; i++)
        {
            toolT.UseItemBox[i].collider2D.enabled = false;
        }

        float starttime = Time.timeSinceLevelLoad;
        float diff = Time.timeSinceLevelLoad - starttime;
        
        float interval = 1.0f;
        // Fades alpha from 0 to 1 over one second; Mathf.Lerp clamps its factor, so the last pass,
        // where diff exceeds interval, leaves alpha at exactly 1.
        while (diff <= interval)
        {
            diff = Time.timeSinceLevelLoad - starttime;
            float alpha = Mathf.Lerp(0.0f, 1.0f, diff / interval);

            HintObj.color = new Color(1, 1, 1, alpha);
            
            yield return null;
        }

        // Only after the fade is the first memo replaced by the second and text 83 shown.
        NGUIManager.Instance.ItemDelete("item_memo_01_s");
        NGUIManager.Instance.ItemGet("item_memo_02_s");

        toolB.UpItemCloseBtn.SetActive(true);
        for (int i = 0; i < toolT.UseItemBox.Length; i++)
        {
            toolT.UseItemBox[i].collider2D.enabled = true;
        }

        NGUIManager.Instance.TextDisp(83);
    }

    private void HintTap(){

        // Starts the fade only while the selected slot holds the flask; tapping with another item
        // or none selected does nothing.
        for (int i = 0; i < toolT.ItemBox.Length; i++)
        {
            if (toolT.ItemPushFlg[i] && toolT.SpriteName[i] == "item_flask_s")
            {
                StartCoroutine(HintDisp());
            }
        }
    }

    private IEnumerator BookBoxTenkeyClear(){
        
        // Keeps the item slots locked through two half-second steps: show the small keypad again,
        // then replace it with the opened box.
        toolB.UpItemCloseBtn.SetActive(false);
        for (int i = 0; i < toolT.UseItemBox.Length; i++)
        {
            toolT.UseItemBox[i].collider2D.enabled = false;
        }
        yield return new WaitForSeconds(0.5f);
        
        this.BookBoxTenkey0Obj.renderer.enabled = true;
        this.BookBoxTenkey1Obj.SetActive(false);
        
        yield return new WaitForSeconds(0.5f);

        AudioController.Play("正解");
        this.BookBoxTenkey0Obj.renderer.enabled = false;
        this.BookBoxTenkeyOpenObj.SetActive(true);

        toolB.UpItemCloseBtn.SetActive(true);
        for (int i = 0; i < toolT.UseItemBox.Length; i++)
        {
            toolT.UseItemBox[i].collider2D.enabled = true;
        }
    }

    private IEnumerator TenkeyClearCheck(){
		if(!btnpush)btnpush = true;
		else yield break;

        AudioController.Play("テンキー");
        int clearnum = 0;
        // Counts matching slots; an empty slot never equals a letter, so fewer than five presses
        // always fails.
        for(int i = 0; i < AnswerString.Length ; i++){
                if (SolveString[i] == AnswerString[i])
                {
                    clearnum++;
                }
        }

        if (clearnum == AnswerString.Length){
            BookTenkeyClearFlg = true;

            BookBoxTenkey0Obj.collider2D.enabled = false;
            
            Lamp[0].SetActive(false);
            Lamp[1].SetActive(true);
            
            TenkeyOkBtn.collider2D.enabled = false;
            for(int i = 0;i < TenkeyBtn.Length;i++){
                TenkeyBtn[i].collider2D.enabled = false;
            }      
            
            AudioController.Play("正解");
            
            StartCoroutine(BookBoxTenkeyClear());
        }
        else
        {
            // A wrong code shows the mismatch text, releases btnpush and clears every slot so
            // entry restarts at the first slot.
            NGUIManager.Instance.TextDisp((int)CSVData3.Conversation.TenkeyDifferent);
			btnpush = false;
            
            SolveCnt = 0;
            for (int i = 0; i < SolveString.Length; i++)
            {
                SolveString[i] = string.Empty;
            }
        }
    }
    
    private void TenkeyOkBtnTap(){
        StartCoroutine(TenkeyClearCheck());
    }

    private IEnumerator TenkeyTap(int No , string Place){
		if(!btnpush)btnpush = true;
		else yield break;
	
        AudioController.Play("テンキー");
        // Every other button is disabled for 0.15 seconds, so only the pressed one stays live
        // until btnpush is released.
        for(int i = 0;i < TenkeyBtn.Length;i++){
            if(i != No){
                TenkeyBtn[i].collider2D.enabled = false;
            }
        }
        
        TextForcingClose();
        
        // SolveCnt runs from 0 to 5 while slots are written; a sixth press writes nothing, raises
        // it to 6, and resets it and every slot, so entry restarts after that press.
        if(SolveCnt < SolveString.Length){
            SolveString[SolveCnt] = Place;
        }
        
        SolveCnt++;
        if(SolveCnt == SolveString.Length + 1){
             SolveCnt = 0;
            for (int i = 0; i < SolveString.Length; i++)
            {
                SolveString[i] = string.Empty;
            }
        }
        
        yield return new WaitForSeconds(0.15f);
		btnpush = false;
        for(int i = 0;i < TenkeyBtn.Length;i++){
            TenkeyBtn[i].collider2D.enabled = true;
        }

    }
    
    /// <summary>
    /// Button 0 enters T, 1 enters R, 2 enters B and 3 enters L.
    /// </summary>
    private void TenkeyTap0(){
        StartCoroutine(TenkeyTap(0,"T"));
    }
    
    private void TenkeyTap1(){
        StartCoroutine(TenkeyTap(1,"R"));
    }
    
    private void TenkeyTap2(){
        StartCoroutine(TenkeyTap(2,"B"));
    }
    
    private void TenkeyTap3(){
        StartCoroutine(TenkeyTap(3,"L"));
    }

    /// <summary>
    /// Sets BookOpenFlg so GimmicItemUnDisp can later bring this keypad view back.
    /// </summary>
    private void BookBoxTap(){
        BookBoxObj.SetActive(false);
        
        this.BookBoxTenkey0Obj.renderer.enabled = true;
        this.BookBoxTenkey0Obj.collider2D.enabled = true;
		
        BookOpenFlg = true;
        TextForcingClose();
        toolB.UpItemCloseBtn.SetActive(true);
    }
    
    /// <summary>
    /// Swaps the small keypad for the close-up Tenkey1 view.
    /// </summary>
    private void BookBoxTenkeyUp(){
        this.BookBoxTenkey0Obj.renderer.enabled = false;
        this.BookBoxTenkey0Obj.collider2D.enabled = false;
        
        this.BookBoxTenkey1Obj.SetActive(true);
    }

    /// <summary>
    /// Each tap moves the next book to its stored x; for example, the first tap puts BookObjs[0] at
    /// -1.03.
    /// </summary>
    private void BookTap(){
        Vector3 pos = BookObjs[BookObjCnt].transform.localPosition;
        pos.x = BookObjPos[BookObjCnt];
        BookObjs[BookObjCnt].transform.localPosition = pos;
        BookObjCnt++;
        
        // After the fourth tap the collider is disabled, which keeps BookObjCnt from indexing past
        // both arrays, and the memo item becomes takeable.
        if(BookObjCnt == BookObjPos.Length){
			item2getflg = true;
            BookObj.collider2D.enabled = false;
        }
    }
    
    private void DoorTap(){
        AudioController.Play("ドア開かない");
        
		NGUIManager.Instance.TextDisp((int)CSVData3.Conversation.Door);
    }
    
    private void RockTap(){
        NGUIManager.Instance.TextDisp((int)CSVData3.Conversation.Pise0044);
    }
    
    private void DiaryChange(){
        AudioController.Play("ページめくり");
        
        DiaryObj[0].SetActive(false);
        DiaryObj[1].SetActive(true);
    }
    
    private void Diary1Read(){
        AudioController.Play("ページめくり");
        
		NGUIManager.Instance.DiaryPageDisp();
    }
    
    public override void GimmicItemUnDisp (string Name){
    
		if (Name == "item_diary_s"){
			DiaryObj[0].SetActive(true);
			DiaryObj[1].SetActive(false);
		}
	
		// Closing the book box item after the box was opened but before the code is solved returns
		// from the close-up keypad to the small one.
		if (Name == "item_book_box_s" && !BookTenkeyClearFlg && BookOpenFlg){
			this.BookBoxTenkey0Obj.renderer.enabled = true;
            this.BookBoxTenkey0Obj.collider2D.enabled = true;

            this.BookBoxTenkey1Obj.SetActive(false);
		}
	}
    
    private void ItemGet0(){
        Item[0].gameObject.SetActive(false);
		// Taking this item is what makes the books tappable.
		BookObj.collider2D.enabled = true;
        NGUIManager.Instance.ItemGet("item_book_box_s");
		NGUIManager.Instance.TextDisp(120);
    }
    
     private void ItemGet1(){
        Item[1].gameObject.SetActive(false);
		ShineObj.SetActive(false);
        NGUIManager.Instance.ItemGet("item_flask_s");
		NGUIManager.Instance.TextDisp(121);
    }
    
     private void ItemGet2(){
		// Before all four books have moved, this only shows text 259.
		if(item2getflg){
			Item[2].gameObject.SetActive(false);
			NGUIManager.Instance.ItemGet("item_memo_01_s");
			NGUIManager.Instance.TextDisp(95);
		}else{
			NGUIManager.Instance.TextDisp(259);
		}
    }
    
     private void ItemGet3(){
        Item[3].gameObject.SetActive(false);
        // Map, item slots and side arrows are disabled and the arrows hidden, leaving the texts
        // from 101 on to lead into ClearFead.
        MapBtn.collider2D.enabled = false;
		
		for (int i = 0; i < toolT.UseItemBox.Length; i++)
        {
            toolT.UseItemBox[i].collider2D.enabled = false;
        }
        
        toolB.LeftBtn.collider2D.enabled = false;
        toolB.RightBtn.collider2D.enabled = false;
        toolB.LeftBtn.GetComponent<UISprite>().enabled = false;
        toolB.RightBtn.GetComponent<UISprite>().enabled = false;
		NGUIManager.Instance.TextDisp(101);
    }
    
}
