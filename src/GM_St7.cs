/*
 * Runs one stage's puzzle scene. Start attaches tap handlers, looked up by name in the stage,
 * gimmick and item-gimmick groups, to this class's methods. It also locks the item boxes until a
 * chain of intro texts ends, which TextUnDisp drives from text 87 to 93. A four-digit wood-box
 * keypad keeps one counter per slot in SolveCnt and checks it against AnswerInt. Keypad coroutines
 * share the btnpush flag, so only one runs at a time. Taking Item[3] leads through texts 101 and
 * 102 to ClearFead.
 */
using UnityEngine;
using System.Collections;

public class GM_St7 : GM_Base {
		//アイテム
		[SerializeField]private SpriteRenderer[] Item;
		//日記
		[SerializeField]private GameObject[] DiaryObj;
		//木箱テンキー
		[SerializeField]private GameObject WoodBoxTenkeyObj;
		//木箱上
		[SerializeField]private GameObject WoodBoxUpObj;
		//木箱テンキーOK
		[SerializeField]private GameObject TenkeyOkBtn;
		//木箱テンキーボタン
		[SerializeField]private SpriteRenderer[] TenkeyBtn;
		//木箱テンキー数字
		[SerializeField]private tk2dSprite[] Number;
		//木箱テンキーランプ
		[SerializeField]private GameObject[] Lamp;
		//金具アイテム
		[SerializeField]private SpriteRenderer[] BondObj;
		//金具がをセットしたか
		private bool BondOk;
		//デスクハンドル
		[SerializeField]private SpriteRenderer DeskHundleObj;
		//デスクハンドルコライダー
		[SerializeField]private GameObject DeskHundleColliderObj;
		//マップボタン
		[SerializeField]private GameObject MapBtn;
		//柵
		[SerializeField]private Animation FenceAnime;
		//ボタン連打防止
		private bool btnpush;
		//木箱入力式
		private int[] SolveCnt=new int[4];
		/// <summary>
		/// Target digit for each keypad slot. TenkeyClearCheck compares slot i of SolveCnt with
		/// slot i here, and the four key handlers index slots 0 to 3, so both arrays must keep the
		/// same length.
		/// </summary>
		private int[] AnswerInt=new int[]{3,3,5,2};
		
		public override void Awake(){
			base.Awake();
		}
		
		public override void Start(){
			base.Start();
			toolT.DiaryGet("item_diary_s",false);
			toolB.StageState=3;
			toolB.StageMove(0);
			//イベント登録
			stage_group.GetGimmicEvent("Fence").DownEvent=FenceTap;
			stage_group.GetGimmicEvent("Door").DownEvent=DoorTap;
			stage_group.GetGimmicEvent("Rock").DownEvent=RockTap;
			gimmic_item_group.GetGimmicEvent("Diary0").DownEvent=DiaryChange;
			gimmic_item_group.GetGimmicEvent("Diary1").DownEvent=Diary1Read;
			gimmic_group.GetGimmicEvent("WoodBox").DownEvent=WoodBoxUp;
			gimmic_group.GetGimmicEvent("WoodBoxTenkey").DownEvent=WoodBoxTenkeyUp;
			gimmic_group.GetGimmicEvent("TenkeyBtn0").DownEvent=TenkeyTap0;
			gimmic_group.GetGimmicEvent("TenkeyBtn1").DownEvent=TenkeyTap1;
			gimmic_group.GetGimmicEvent("TenkeyBtn2").DownEvent=TenkeyTap2;
			gimmic_group.GetGimmicEvent("TenkeyBtn3").DownEvent=TenkeyTap3;
			gimmic_group.GetGimmicEvent("TenkeyOkBtn").DownEvent=TenkeyOkBtnTap;
			gimmic_item_group.GetGimmicEvent("Bond0").DownEvent=BondObjTap0;
			gimmic_item_group.GetGimmicEvent("Bond1").DownEvent=BondObjTap1;
			gimmic_group.GetGimmicEvent("DeskHundleCollider").DownEvent=DeskHundleTap;
			stage_group.GetGimmicEvent("Item0").DownEvent=ItemGet0;
			gimmic_group.GetGimmicEvent("Item1").DownEvent=ItemGet1;
			gimmic_group.GetGimmicEvent("Item2").DownEvent=ItemGet2;
			gimmic_group.GetGimmicEvent("Item3").DownEvent=ItemGet3;
			
			MedicineBoxUpObj[0].SetActive(true);
			
			// Item boxes stay untappable until text 93 closes, so items can't be used during the
			// intro texts.
			for(var i=0;i<toolT.UseItemBox.Length;i++){
				toolT.UseItemBox[i].collider2D.enabled=false;
				}
				
		}//Start_E

		//スタート暗転解除後
		public override void StartFeadEnd (){
			// Starts the intro chain; each later text is opened from TextUnDisp when the one
			// before it closes.
			Singleton<NGUIManager>.Instance.TextDisp(87);
		}//StartFeadEnd_E
		
		//テキスト非表示後
		public override void TextUnDisp (int TextNo){
			//テキスト87非表示の後
			if(TextNo==87){
				Singleton<NGUIManager>.Instance.TextDisp(88);
			}
			//テキスト88非表示の後
			if(TextNo==88){
				Singleton<NGUIManager>.Instance.TextDisp(89);
			}
			//テキスト89非表示の後
			if(TextNo==89){
				Singleton<NGUIManager>.Instance.TextDisp(90);
			}
			//テキスト90非表示の後
			if(TextNo==90){
				Singleton<NGUIManager>.Instance.TextDisp(91);
			}
			//テキスト91非表示の後
			if(TextNo==91){
				Singleton<NGUIManager>.Instance.TextDisp(92);
			}
			//テキスト92非表示の後
			if(TextNo==92){
				Singleton<NGUIManager>.Instance.TextDisp(93);
			}
			//テキスト93非表示の後
			if(TextNo==93){
				// End of intro: turns back on the item boxes, both arrow buttons (collider and
				// sprite) and the map button.
				for(var i=0;i<toolT.UseItemBox.Length;i++){
					toolT.UseItemBox[i].collider2D.enabled=true;
					}
				toolB.RightBtn.collider2D.enabled=true;
				toolB.RightBtn.GetComponent<UISprite>().enabled=true;
				toolB.LeftBtn.collider2D.enabled=true;
				toolB.LeftBtn.GetComponent<UISprite>().enabled=true;
				MapBtn.collider2D.enabled=true;
			}
			//テキスト101非表示の後
			if(TextNo==101){
				// Text 101 follows taking Item[3]; closing 102 then starts the clear fade.
				Singleton<NGUIManager>.Instance.TextDisp(102);
			}
			//テキスト102非表示の後
			if(TextNo==102){
				StartCoroutine(ClearFead());
			}
			
		}//TextUnDisp_E

	public override void DeskUpTap1 (){
		base.DeskUpTap1();
		// Item[3] is hidden and untappable after the base DeskUpTap1, and DeskUpColliderTap0 turns
		// it back on.
		Item[3].collider2D.enabled=false;
		Item[3].enabled=false;
	}//DeskUpTap1_E

	public override void DeskUpColliderTap0 (){
		base.DeskUpColliderTap0();
		Item[3].collider2D.enabled=true;
		Item[3].enabled=true;
	}//DeskUpColliderTap0_E
	
	/// <summary>
	/// Runs after a correct code. It blocks the close button and item boxes, then waits 0.5 s and
	/// hides the gimmick display. After another 0.5 s it swaps the keypad object for the open-box
	/// object, sets GimmicName to "WoodBox" and frees the item boxes again.
	/// </summary>
	private IEnumerator WoodBoxTenkeyClear(){
		toolB.UpCloseBtn.SetActive(false);
		for(var i=0;i<toolT.UseItemBox.Length;i++){
			toolT.UseItemBox[i].collider2D.enabled=false;
			}
		yield return new WaitForSeconds(0.5f);
		Singleton<NGUIManager>.Instance.GimmicUnDisp();
		toolB.UpCloseBtn.SetActive(false);
		yield return new WaitForSeconds(0.5f);
		AudioController.Play("正解");
		WoodBoxTenkeyObj.SetActive(false);
		WoodBoxUpObj.SetActive(true);
		toolB.UpCloseBtn.SetActive(true);
		GimmicName="WoodBox";
		for(var i=0;i<toolT.UseItemBox.Length;i++){
			toolT.UseItemBox[i].collider2D.enabled=true;
			}
	}//WoodBoxTenkeyClear_E
	
	//木箱テンキー正解チェック
	private IEnumerator TenkeyClearCheck(){
		// Lock shared with TenkeyTap; a tap that arrives while either coroutine holds it is
		// dropped.
		if(btnpush==false){
			btnpush=true;
		}else{
			yield break;
		}
		AudioController.Play("テンキー");
		// Counts matching slots. SolveCnt {3,3,5,2} gives 4 and solves; {3,3,5,1} gives 3, which
		// shows the TenkeyDifferent text.
		var clearnum=0;
		for(var i=0;i<AnswerInt.Length;i++){
			if(SolveCnt[i]==AnswerInt[i]){
				clearnum++;
			}
		}
		if(clearnum==AnswerInt.Length){
			WoodBoxTenkeyObj.collider2D.enabled=false;
			Lamp[0].SetActive(false);
			Lamp[1].SetActive(true);
			TenkeyOkBtn.collider2D.enabled=false;
			for(var i=0;i<TenkeyBtn.Length;i++){
				TenkeyBtn[i].collider2D.enabled=false;
				}
			AudioController.Play("正解");
			StartCoroutine(WoodBoxTenkeyClear());
			// Leaves btnpush set, so all later key and OK taps are ignored once the box is solved.
			yield break;
		}else{
			Singleton<NGUIManager>.Instance.TextDisp((int)CSVData3.Conversation.TenkeyDifferent);
		}
		btnpush=false;
	}//TenkeyClearCheck_E
	
	private void TenkeyOkBtnTap(){
		StartCoroutine(TenkeyClearCheck());
	}//TenkeyOkBtnTap_E
	
	private IEnumerator TenkeyTap(int No){
		if(btnpush==false){
			btnpush=true;
		}else{
			yield break;
		}
		AudioController.Play("テンキー");
		var btnno=No;
		// While this key's 0.15 s wait runs, every other key's collider is off.
		for(var i=0;i<TenkeyBtn.Length;i++){
			if(i!=btnno){
				TenkeyBtn[i].collider2D.enabled=false;
			}
		}
		TextForcingClose();
		// Each slot cycles 0 to 9: a tap at 9 makes 10, which wraps to 0. The digit's string then
		// names the sprite, so Number needs sprites named "0" to "9".
		SolveCnt[No]++;
		if(SolveCnt[No]==10){
			SolveCnt[No]=0;
		}
		Number[No].SetSprite(SolveCnt[No].ToString());
		yield return new WaitForSeconds(0.15f);
		btnpush=false;
		// Turns all keys back on, including the tapped one that was never turned off.
		for(var i=0;i<TenkeyBtn.Length;i++){
			TenkeyBtn[i].collider2D.enabled=true;
		}
	}//TenkeyTap_E
	
	private void TenkeyTap0(){
		StartCoroutine(TenkeyTap(0));
	}//TenkeyTap0_E
	
	private void TenkeyTap1(){
		StartCoroutine(TenkeyTap(1));
	}//TenkeyTap1_E

	private void TenkeyTap2(){
		StartCoroutine(TenkeyTap(2));
	}//TenkeyTap2_E

	private void TenkeyTap3(){
		StartCoroutine(TenkeyTap(3));
	}//TenkeyTap3_E
	
	private void WoodBoxTenkeyUp(){
	}//WoodBoxTenkeyUp_E

	private void WoodBoxUp(){
	}//WoodBoxUp_E
	
	private void DeskHundleTap(){
		var getchk=false;
		// Sets the flag when any slot with ItemPushFlg set holds the handle item.
		for(var i=0;i<toolT.ItemBox.Length;i++){
			if(toolT.ItemPushFlg[i]==true && toolT.SpriteName[i]=="item_desk_hundle_s"){
				getchk=true;
			}
		}
		// Three outcomes. With the handle and both bonds, it fits the handle, opens
		// DeskUpColliderObj[0] and removes the item. With no handle it shows text 98; with the
		// handle but no bonds it shows text 99.
		if(getchk==true && BondOk==true){
			AudioController.Play("ボタン");
			DeskHundleObj.enabled=true;
			DeskHundleColliderObj.collider2D.enabled=false;
			DeskUpColliderObj[0].collider2D.enabled=true;
			Singleton<NGUIManager>.Instance.ItemDelete("item_desk_hundle_s");
		}
		if(getchk==false){
			Singleton<NGUIManager>.Instance.TextDisp(98);
		}
		if(getchk==true && BondOk==false){
			Singleton<NGUIManager>.Instance.TextDisp(99);
		}
	}//DeskHundleTap_E
	
	private void BondObjTap(int No){
		var getchk=false;
		// Same slot scan as DeskHundleTap, for the bond item.
		for(var i=0;i<toolT.ItemBox.Length;i++){
			if(toolT.ItemPushFlg[i]==true && toolT.SpriteName[i]=="item_bond_s"){
				getchk=true;
			}
		}
		if(getchk==true){
			AudioController.Play("ボタン");
			// Each tap sets one fitting and shows text 100. The bond item is removed only once
			// both sprites are enabled, so one item covers both fittings.
			BondObj[No].collider2D.enabled=false;
			BondObj[No].enabled=true;
			Singleton<NGUIManager>.Instance.TextDisp(100);
			if(BondObj[0].enabled==true && BondObj[1].enabled==true){
				BondOk=true;
				Singleton<NGUIManager>.Instance.ItemDelete("item_bond_s");
			}
		}
	}//BondObjTap_E
	
	private void BondObjTap0(){
		BondObjTap(0);
	}//BondObjTap0_E

	private void BondObjTap1(){
		BondObjTap(1);
	}//BondObjTap1_E
	
	public void FenceTap(){
		// Turning the collider off before Play means the fence animation can start only once.
		FenceAnime.collider2D.enabled=false;
		FenceAnime.Play();
		Singleton<NGUIManager>.Instance.TextDisp((int)CSVData3.Conversation.ST2_Stage1GiftBoxTap);	
	}//FenceTap_E
	
	private void DoorTap(){
		AudioController.Play("ドア開かない");
		Singleton<NGUIManager>.Instance.TextDisp((int)CSVData3.Conversation.Door);
	}//DoorTap_E
	
	private void RockTap(){
		Singleton<NGUIManager>.Instance.TextDisp((int)CSVData3.Conversation.Pise0044);
	}//RockTap_E
	
	private void DiaryChange(){
		AudioController.Play("ページめくり");
		// Swaps to the second diary page; GimmicItemUnDisp puts page 0 back when the diary item
		// view closes.
		DiaryObj[0].SetActive(false);
		DiaryObj[1].SetActive(true);
	}//DiaryChange_E
	
	private void Diary1Read(){
		AudioController.Play("ページめくり");
		Singleton<NGUIManager>.Instance.DiaryPageDisp();
	}//Diary1Read_E

	//本棚のスライドタップ時
	public override void ShelfSliderTap (){
		base.ShelfSliderTap();
		// A leftward slide makes Item[1] untappable at once. A rightward slide restores it only in
		// ShelfSliderMoveEnd, so it can't be taken mid-slide.
		if(ShelfSliderVectol=="L"){
			Item[1].collider2D.enabled=false;
		}
	}//ShelfSliderTap_E

	//本棚のスライドの終了時
	public override void ShelfSliderMoveEnd (){
		if(ShelfSliderVectol=="R"){
			Item[1].collider2D.enabled=true;
		}
	}//ShelfSliderMoveEnd_E
	
	//アイテムから戻したとき
	public override void GimmicItemUnDisp (string Name){
	if(Name=="item_diary_s"){
			DiaryObj[0].SetActive(true);
			DiaryObj[1].SetActive(false);
		}
	}//GimmicItemUnDisp_E
	
	private void ItemGet0(){
		// ItemGet0 to ItemGet2 share one pattern: remove the scene object, add the named item to
		// the boxes and show its text.
		Item[0].gameObject.SetActive(false);
		Singleton<NGUIManager>.Instance.ItemGet("item_desk_hundle_s");
		Singleton<NGUIManager>.Instance.TextDisp(94);
	}//ItemGet0_E

	private void ItemGet1(){
		Item[1].gameObject.SetActive(false);
		Singleton<NGUIManager>.Instance.ItemGet("item_memo_s");
		Singleton<NGUIManager>.Instance.TextDisp(95);
	}//ItemGet1_E
	
	private void ItemGet2(){
		Item[2].gameObject.SetActive(false);
		Singleton<NGUIManager>.Instance.ItemGet("item_bond_s");
		Singleton<NGUIManager>.Instance.TextDisp(97);	
	}//ItemGet2_E
	
	private void ItemGet3(){
		AudioController.Play("アイテムゲット");
		Item[3].gameObject.SetActive(false);
		// Locks the map, item boxes and both arrows as at the start, so the player stays put while
		// texts 101 and 102 run into ClearFead.
		MapBtn.collider2D.enabled=false;
		for(var i=0;i<toolT.UseItemBox.Length;i++){
			toolT.UseItemBox[i].collider2D.enabled=false;
			}
		toolB.LeftBtn.collider2D.enabled=false;
		toolB.RightBtn.collider2D.enabled=false;
		toolB.LeftBtn.GetComponent<UISprite>().enabled=false;
		toolB.RightBtn.GetComponent<UISprite>().enabled=false;
		Singleton<NGUIManager>.Instance.TextDisp(101);
	}//ItemGet3_E
	
}//GM_St7_E
