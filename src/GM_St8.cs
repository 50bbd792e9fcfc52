/*
 * Runs one puzzle stage as a GM_Base subclass: Start binds tap handlers to named gimmick events,
 * and the handlers move the player from reading the diary to opening the fence. Collected items
 * are checked through toolT's parallel ItemPushFlg/SpriteName arrays. The two plier halves
 * combine, the nail goes into the puller (PlierClearFlg), and the assembled pliers used on the
 * fence run FanceFade. A four-digit tenkey lock on the toolbox is stepped by up/down buttons, and
 * btnpush is shared by TenkeyTap and TenkeyClearCheck so only one tap is handled at a time. Item
 * slots and the map button are disabled while text chains run, and TextUnDisp re-enables them when
 * a chain reaches its last number.
 */
using UnityEngine;
using System.Collections;

public class GM_St8 : GM_Base  {

	[SerializeField]GameObject[] DiaryObj;//日記(0=表紙、1=1ページ目)
	/// <summary>
	/// Indices are used by ItemGet0 to ItemGet3; entries 2 and 3 are shown only while ToolBoxUpTap0
	/// is the toolbox view and hidden again by ToolBoxUpTap1.
	/// </summary>
	[SerializeField]SpriteRenderer[] Item;//電卓、釘、ペンチ左、ペンチ右

	[SerializeField]SpriteRenderer[] HoleObj;//テンキー穴

	[SerializeField]Animation FenceAnime;
	[SerializeField]SpriteRenderer[] FenceObj;//フェンス
	[SerializeField]SpriteRenderer Nail_PlierObj;//釘抜き
	[SerializeField]GameObject ToolBoxTenkeyObj;//テンキー
	[SerializeField]GameObject TenkeyOkBtn;//テンキーOKボタン
	[SerializeField]SpriteRenderer[] TenkeyBtn;//テンキー上下ボタン
	[SerializeField]tk2dSprite[] Number;//テンキー数字板

	[SerializeField]GameObject[] Lamp;//オレンジランプ、グリーンランプ

	/// <summary>
	/// FenceTap opens the fence only when this is true and the assembled pliers are the selected
	/// item.
	/// </summary>
	bool PlierClearFlg;//釘抜きをセット済み
	/// <summary>
	/// While true, TenkeyTap and TenkeyClearCheck return at once; after a correct answer it is
	/// never reset here, so the lock ignores all further input.
	/// </summary>
	bool btnpush;

	[SerializeField]GameObject MapBtn;//地図ボタン

	/// <summary>
	/// Makes GimmicItemUnDisp start the text 103 chain only on the first close of the diary.
	/// </summary>
	bool firstflg;


	[SerializeField]SpriteRenderer BaseBg;//地面背景
	[SerializeField]GameObject Calculator;//電卓オブジェクト
	[SerializeField]GameObject ShineObj;//光オブジェクト
	[SerializeField]GameObject ToolBoxObj; //ツールボックス

	public override void Awake () {
		base.Awake ();
	}
	




	public override void Start () {
		base.Start ();

		// Called here with false, then again with true one frame later in _Start while SE volume
		// is zero.
		toolT.DiaryGet("item_diary_s",false);

		toolB.StageState = 3;
		toolB.StageMove(0);

		// Each name must match a gimmick object in its group, or the handler is never bound.
		stage_group.GetGimmicEvent ("Fence").DownEvent = FenceTap;
		stage_group.GetGimmicEvent ("Door").DownEvent = DoorTap;
		stage_group.GetGimmicEvent("Rock").DownEvent = RockTap;

		gimmic_item_group.GetGimmicEvent ("Diary0").DownEvent = DiaryChange;
		gimmic_item_group.GetGimmicEvent ("Diary1").DownEvent = Diary1Read;
		gimmic_item_group.GetGimmicEvent ("Calculator").DownEvent = HoleTap;


		gimmic_group.GetGimmicEvent("ToolBoxTenkey").DownEvent=ToolBoxTenkeyUp;

 		// Buttons 0–3 raise digits 0–3 and buttons 4–7 lower the same digits, through TenkeyTap.
 		gimmic_group.GetGimmicEvent("TenkeyBtn0").DownEvent=TenkeyTap0;
		gimmic_group.GetGimmicEvent("TenkeyBtn1").DownEvent=TenkeyTap1;
		gimmic_group.GetGimmicEvent("TenkeyBtn2").DownEvent=TenkeyTap2;
		gimmic_group.GetGimmicEvent("TenkeyBtn3").DownEvent=TenkeyTap3;
		gimmic_group.GetGimmicEvent("TenkeyBtn4").DownEvent=TenkeyTap4;
		gimmic_group.GetGimmicEvent("TenkeyBtn5").DownEvent=TenkeyTap5;
		gimmic_group.GetGimmicEvent("TenkeyBtn6").DownEvent=TenkeyTap6;
		gimmic_group.GetGimmicEvent("TenkeyBtn7").DownEvent=TenkeyTap7;

		gimmic_group.GetGimmicEvent("TenkeyOkBtn").DownEvent=TenkeyOkBtnTap;

		gimmic_item_group.GetGimmicEvent("Plier_L").DownEvent = PlierTapL;
		gimmic_item_group.GetGimmicEvent("Plier_R").DownEvent = PlierTapR;
		gimmic_item_group.GetGimmicEvent("Nail_Plier").DownEvent = PlierTapNail;

		gimmic_group.GetGimmicEvent("Item0").DownEvent = ItemGet0;
		gimmic_group.GetGimmicEvent("Item1").DownEvent = ItemGet1;
		gimmic_group.GetGimmicEvent("Item2").DownEvent = ItemGet2;
		gimmic_group.GetGimmicEvent("Item3").DownEvent = ItemGet3;


		MedicineBoxUpObj[0].SetActive(true);

		StartCoroutine(_Start());


	}
	/// <summary>
	/// Runs one frame after Start; the item slot colliders it disables stay off until TextUnDisp
	/// reaches 267, 110 or 263.
	/// </summary>
	IEnumerator _Start(){
		//1フレーム待つ
		yield return null ;
		//開始時アイテム欄を無効化
		for(int a=0;a<toolT.UseItemBox.Length;a++){
			toolT.UseItemBox[a].collider2D.enabled = false;
		}
		//日記取得時の効果音を鳴らさない
		AudioController.GetCategory("SE").Volume = 0;
		toolT.DiaryGet("item_diary_s",true);
		// Volume is set back to 1 whatever it was before muting.
		AudioController.GetCategory("SE").Volume = 1;
		toolB.UpItemCloseBtn.SetActive(false);
	}

	/// <summary>
	/// Called as each text closes; it chains texts 103→104→…→108→267, 109→110 and 116→263, and the
	/// last number of each chain re-enables the item slots and map button (267 also the left/right
	/// arrows). Text 118, shown at the end of FanceFade, starts ClearFead.
	/// </summary>
	public override void TextUnDisp(int TextNo ) {

		if (TextNo == 103 ) Singleton<NGUIManager>.Instance.TextDisp(104);
		if (TextNo == 104 ) Singleton<NGUIManager>.Instance.TextDisp(105);
		if (TextNo == 105 ) Singleton<NGUIManager>.Instance.TextDisp(106);
		if (TextNo == 106 ) Singleton<NGUIManager>.Instance.TextDisp(107);
		if (TextNo == 107 ) Singleton<NGUIManager>.Instance.TextDisp(108);
		if (TextNo == 108 ) Singleton<NGUIManager>.Instance.TextDisp(267);
		if (TextNo == 267 ) {

			for (int a=0; a<toolT.UseItemBox.Length; a++){
				toolT.UseItemBox[a].collider2D.enabled = true;
			}
			toolB.RightBtn.collider2D.enabled = true;
			toolB.RightBtn.GetComponent<UISprite>().enabled = true;
			toolB.LeftBtn.collider2D.enabled = true;
			toolB.LeftBtn.GetComponent<UISprite>().enabled = true;
			MapBtn.collider2D.enabled = true;
		}

		if (TextNo == 109 ) Singleton<NGUIManager>.Instance.TextDisp(110);
		if (TextNo == 110 ) {
			for (int a=0; a<toolT.UseItemBox.Length; a++){
				toolT.UseItemBox[a].collider2D.enabled = true;
			}

			MapBtn.collider2D.enabled = true;
		}
		if (TextNo == 116 ) Singleton<NGUIManager>.Instance.TextDisp(263);
		if (TextNo == 263 ) {
			for (int a=0; a<toolT.UseItemBox.Length; a++){
				toolT.UseItemBox[a].collider2D.enabled = true;
			}

			MapBtn.collider2D.enabled = true;
		}
		
		//フェンス外側へ移行
		if (TextNo == 118 ) StartCoroutine (ClearFead ());
	}
	//釘抜
	private void PlierTapNail(){
		// The loop runs over ItemBox's length but reads ItemPushFlg and SpriteName, so the three
		// arrays must be the same length.
		bool spriteNailCheck = false;
		for (int a=0; a<toolT.ItemBox.Length;a++){
			if (toolT.ItemPushFlg[a]){
				if (toolT.SpriteName[a]=="item_nail_s")spriteNailCheck = true;
			}
		}
		if (spriteNailCheck){//十字釘
			AudioController.Play("ボタン");
			Nail_PlierObj.enabled= true;
			Nail_PlierObj.collider2D.enabled = false;
			PlierClearFlg = true;
			Singleton<NGUIManager>.Instance.ItemDelete("item_nail_s");
			// Inputs stay locked until the 116→263 text chain closes in TextUnDisp.
			for (int a=0;a<toolT.UseItemBox.Length;a++){
				toolT.UseItemBox[a].collider2D.enabled = false;
			}
			
			MapBtn.collider2D.enabled = false;
			
			Singleton<NGUIManager>.Instance.TextDisp(116);
			
		}
	}
	//ペンチ
	private void PlierDokking(){
		// Called from either plier half when the other half is the selected item; swaps both
		// halves for the combined pliers and shows text 114.
		Singleton<NGUIManager>.Instance.ItemDelete("item_plier_r_s");
		Singleton<NGUIManager>.Instance.ItemDelete("item_plier_l_s");
		Singleton<NGUIManager>.Instance.ItemGet("item_plier_s");
		
		Singleton<NGUIManager>.Instance.TextDisp(114);
	}
	//ペンチ左側
	private void PlierTapL(){
		for (int a=0; a<toolT.ItemBox.Length;a++){
			if (toolT.ItemPushFlg[a]){
				if (toolT.SpriteName[a]=="item_plier_r_s")PlierDokking();
			}
		}
	}
	//ペンチ右側
	private void PlierTapR(){
		for (int a=0; a<toolT.ItemBox.Length;a++){
			if (toolT.ItemPushFlg[a]){
				if (toolT.SpriteName[a]=="item_plier_l_s")PlierDokking();
			}
		}
	}
	/// <summary>
	/// Locks inputs, removes the pliers, fades all three fence sprites from alpha 1 to 0 over 0.5
	/// s, waits 1 s, then brightens BaseBg from 0.588 to 1 over 1 s before showing text 118.
	/// </summary>
	private IEnumerator FanceFade(){
		for (int a=0; a<toolT.UseItemBox.Length;a++){
			toolT.UseItemBox[a].collider2D.enabled = false;
		}
		MapBtn.collider2D.enabled = false;
		Singleton<NGUIManager>.Instance.ItemDelete("item_plier_s");

		float starttime = Time.timeSinceLevelLoad;
		float diff = Time.timeSinceLevelLoad - starttime;

		float interval = 0.5f;
		while (diff<=interval) {
			diff = Time.timeSinceLevelLoad - starttime;	
			// Example: at diff 0.25 alpha is 0.5; Mathf.Lerp clamps t to 1, so the last frame
			// after diff passes interval sets alpha to exactly 0.
			float alpha	= Mathf.Lerp(1f, 0f, diff / interval);
			FenceObj [0].color = new Color (1, 1, 1, alpha);
			FenceObj [1].color = new Color (1, 1, 1, alpha);
			FenceObj [2].color = new Color (1, 1, 1, alpha);
			
			yield return null;
		}
		yield return new WaitForSeconds(1);
		
		starttime = Time.timeSinceLevelLoad;
		diff = Time.timeSinceLevelLoad - starttime;
		
		interval = 1f;
		while (diff <= interval) {
			diff = Time.timeSinceLevelLoad - starttime;	
			// Example: at diff 0.5 brightness is 0.588 + 0.412 × 0.5 = 0.794.
			float brightness = Mathf.Lerp (0.588f, 1f, diff / interval);
			BaseBg.color = new Color(brightness,brightness,brightness,1);

			yield return null;
		}
		Singleton<NGUIManager>.Instance.TextDisp(118);
	}

	public void FenceTap(){
		FenceAnime.collider2D.enabled = false;
		bool spritePlierCheck = false;
		for (int a=0; a<toolT.ItemBox.Length;a++){
			if (toolT.ItemPushFlg[a]){
				if (toolT.SpriteName[a]=="item_plier_s")spritePlierCheck = true;
			}
		}
		// Both the nail being set (PlierClearFlg) and the combined pliers being selected are
		// required; anything else plays the fence animation and shows a text with inputs locked.
		if (PlierClearFlg && spritePlierCheck){
			AudioController.Play("金具");
			StartCoroutine( FanceFade());
		}else {
			FenceAnime.Play();
			for (int a=0; a<toolT.UseItemBox.Length;a++){
				toolT.UseItemBox[a].collider2D.enabled = false;
			}
			
			MapBtn.collider2D.enabled = false;
			
			Singleton<NGUIManager>.Instance.TextDisp((int)CSVData3.Conversation.ST2_Stage1GiftBoxTap);
		}

	}
	private void DoorTap(){
		AudioController.Play("ドア開かない");
		Singleton<NGUIManager>.Instance.TextDisp((int)CSVData3.Conversation.Door);
	}

	private void RockTap(){

		Singleton<NGUIManager>.Instance.TextDisp((int)CSVData3.Conversation.Pise0044);
	}


	private void HoleTap(){
		AudioController.Play("ボタン");
		// Disabling its own collider makes the calculator respond once while all HoleObj sprites
		// are shown.
		Calculator.collider2D.enabled = false;
		for(int a=0;a<HoleObj.Length;a++){
			HoleObj[a].enabled =true;
		}
	}
	/// <summary>
	/// Runs after a correct code: after 0.5 s it closes the gimmick view, after another 0.5 s it
	/// reopens the toolbox through ToolBoxUpTap0, which also shows the plier halves, and sets
	/// GimmicName to "ToolBox" before re-enabling the item slots.
	/// </summary>
	private IEnumerator ToolBoxTenkeyClear(){
		toolB.UpCloseBtn.SetActive(false);
		for (int a=0;a<toolT.UseItemBox.Length;a++){
			toolT.UseItemBox[a].collider2D.enabled = false;
		}
		yield return new WaitForSeconds(0.5f);
		Singleton<NGUIManager>.Instance.GimmicUnDisp();
		toolB.UpCloseBtn.SetActive(false);
		yield return new WaitForSeconds(0.5f);
		ToolBoxUpObj[0].collider2D.enabled = true;
		ToolBoxUpTap0();
		toolB.UpCloseBtn.SetActive(true);
		GimmicName="ToolBox";
		for (int a=0;a<toolT.UseItemBox.Length;a++){
			toolT.UseItemBox[a].collider2D.enabled = true;
		}
	}


	//錠前クリア状態
	private IEnumerator TenkeyClearCheck(){
		if (!btnpush){btnpush=true;}else{yield break;}
		AudioController.Play("テンキー");
		int clearnum = 0;
		// Counts digits that match AnswerInt; all four must match, so 4,8,9,1 passes and any other
		// value fails.
		for (int i=0;i<AnswerInt.Length;i++){
			if (SolveCnt[i]==AnswerInt[i])clearnum++;
		}
		if (clearnum == AnswerInt.Length){
			ToolBoxTenkeyObj.collider2D.enabled = false;
			Lamp[0].SetActive(false);
			Lamp[1].SetActive(true);
			TenkeyOkBtn.collider2D.enabled = false;
			for (int i=0;i<TenkeyBtn.Length;i++){
				TenkeyBtn[i].collider2D.enabled = false;
			}

			AudioController.Play("正解");
			StartCoroutine(ToolBoxTenkeyClear());
		}else{
			AudioController.Play("不正解");
			Singleton<NGUIManager>.Instance.TextDisp((int)CSVData3.Conversation.TenkeyDifferent);
			// Resetting the lock only on failure lets the player try again.
			btnpush=false;
			yield break;
		}
	}

	//錠前OKボタン
	private void TenkeyOkBtnTap(){
		StartCoroutine(TenkeyClearCheck());
	}
	/// <summary>
	/// All digits start at 0 and are shown through the Number sprites by name.
	/// </summary>
	private int[] SolveCnt  =new int[4];
	private int[] AnswerInt = new int [4]{4,8,9,1};

	/// <summary>
	/// No is the digit index 0–3 and Place is "T" (up) or "B" (down); a down tap maps to TenkeyBtn
	/// index No+4, and every other button is disabled for 0.15 s.
	/// </summary>
	private IEnumerator TenkeyTap(int No,string Place){
		if (!btnpush){btnpush=true;}else{yield break;}
		AudioController.Play("テンキー");

		int btnno = No;
		if(Place == "B")btnno = No + 4;
		for (int i=0;i<TenkeyBtn.Length;i++){
			if (i!=btnno){TenkeyBtn[i].collider2D.enabled = false;}
		}
		TextForcingClose();
		if (Place == "T")SolveCnt[No]++;
		if (Place == "B")SolveCnt[No]--;

		// Digits wrap: 9 up becomes 10 and is set to 0; 0 down becomes -1 and is set to 9.
		if (SolveCnt[No]==10)SolveCnt[No]=0;
		if (SolveCnt[No]==-1)SolveCnt[No]=9;

		// The sprite name is the digit itself, so the Number collection needs sprites named "0" to
		// "9".
		Number[No].SetSprite(""+SolveCnt[No]);

		yield return new WaitForSeconds(0.15f);
		btnpush=false;
		for (int i=0;i<TenkeyBtn.Length;i++){
			TenkeyBtn[i].collider2D.enabled = true;
		}
	}
	
	private void TenkeyTap0(){
		StartCoroutine(TenkeyTap(0,"T"));
	}
	private void TenkeyTap1(){
		StartCoroutine(TenkeyTap(1,"T"));
	}
	private void TenkeyTap2(){
		StartCoroutine(TenkeyTap(2,"T"));
	}
	private void TenkeyTap3(){
		StartCoroutine(TenkeyTap(3,"T"));
	}
	private void TenkeyTap4(){
		StartCoroutine(TenkeyTap(0,"B"));
	}
	private void TenkeyTap5(){
		StartCoroutine(TenkeyTap(1,"B"));
	}
	private void TenkeyTap6(){
		StartCoroutine(TenkeyTap(2,"B"));
	}
	private void TenkeyTap7(){
		StartCoroutine(TenkeyTap(3,"B"));
	}
	private void ToolBoxTenkeyUp(){
	
	}
	
	public override void ToolBoxUpTap0(){
		base.ToolBoxUpTap0();
		
		// ItemGet2 and ItemGet3 deactivate these items' GameObjects once picked up, so enabling
		// them here has no visible effect afterwards.
		Item[2].enabled = true;
		Item[3].enabled = true;
		Item[2].collider2D.enabled = true;
		Item[3].collider2D.enabled = true;
	}
	public override void ToolBoxUpTap1(){
		base.ToolBoxUpTap1();
		Item[2].enabled = false;
		Item[3].enabled = false;
		
		Item[2].collider2D.enabled = false;
		Item[3].collider2D.enabled = false;
	}
	public override void TvTap() {
		Singleton<NGUIManager>.Instance.TextDisp(117);
	}


	private void DiaryChange()
	{
		//日記をめくる
		AudioController.Play("ページめくり");
		DiaryObj[0].SetActive(false);
		DiaryObj[1].SetActive(true);
	}
	private void Diary1Read()
	{
		AudioController.Play("ページめくり");
		Singleton<NGUIManager>.Instance.DiaryPageDisp();
		
	}

	public override void GimmicItemUnDisp(string Name){

		// Closing the diary always returns it to the cover page.
		if (Name == "item_diary_s") {
			DiaryObj [0].SetActive (true);
			DiaryObj [1].SetActive (false);

			if (!firstflg){
				firstflg = true;
				Singleton<NGUIManager>.Instance.TextDisp(103);
			}

		}
	}

	private void Item0DispCheck(){
		//戸棚の電卓
		if (CabinetUpObj[0].enabled) {
			Item[0].enabled = true;
			Item[0].collider2D.enabled = true;
		} else {
			Item[0].enabled = false;
			Item[0].collider2D.enabled = false;
		}
	}

	public override void CabinetUpTap0()
	{
		base.CabinetUpTap0();
		Item0DispCheck();
	}
	public override void CabinetUpTap1()
	{
		base.CabinetUpTap1();
		
		Item0DispCheck();
	}


	private void ItemGet0()
	{
		//電卓
		Item[0].gameObject.SetActive(false);
		Singleton<NGUIManager>.Instance.ItemGet("item_calculator_s");
		Singleton<NGUIManager>.Instance.TextDisp(111);
	}
	private void ItemGet1()
	{
		//釘
		Item[1].gameObject.SetActive(false);
		// The shine marker is hidden together with the nail.
		ShineObj.SetActive (false);
		Singleton<NGUIManager>.Instance.ItemGet("item_nail_s");
		Singleton<NGUIManager>.Instance.TextDisp(112);
	}
	private void ItemGet2()
	{
		//ペンチ左
		Item[2].gameObject.SetActive(false);
		Singleton<NGUIManager>.Instance.ItemGet("item_plier_l_s");
		Singleton<NGUIManager>.Instance.TextDisp(113);
	}
	private void ItemGet3()
	{
		//ペンチ右
		Item[3].gameObject.SetActive(false);
		Singleton<NGUIManager>.Instance.ItemGet("item_plier_r_s");
		Singleton<NGUIManager>.Instance.TextDisp(113);
	}
	


}
