/*
 * Runs another stage's puzzle scene with the same structure. On entry, texts 148 through 152 play
 * in a chain through TextUnDisp, and the last one unlocks the item boxes, map and arrows. Here the
 * four-wheel dial cycles colours: each wheel value indexes TenkeyColor to tint its Number sprite,
 * and OK compares the values with AnswerInt. Using scissors on the string frees the card pickup.
 * Taking the Item4 pickup locks the interface and shows text 156, whose closing runs GimmicUnDisp
 * and ClearFead. The btnpush flag serialises dial taps and answer checks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GM_St12 : GM_Base {

	[SerializeField] private GameObject[]		DiaryObj;
	[SerializeField] private SpriteRenderer[]	Item;
	/// <summary>
	/// Object hidden by CardsHimoTap once the scissors are used, which also makes Item[3] tappable.
	/// </summary>
	[SerializeField] private GameObject CardsHimoObj;
	[SerializeField] private GameObject	LibShelfBoxTenkeyObj;
	[SerializeField] private GameObject LibShelfBoxOpenObj;
	[SerializeField] private GameObject	TenkeyOkBtn;
	[SerializeField] private SpriteRenderer[]	TenkeyBtn;
	[SerializeField] private SpriteRenderer[]	Number;
	[SerializeField] private GameObject[]		Lamp;
	[SerializeField] private GameObject	MapBtn;
	
	[SerializeField] private GameObject		GItem0;
	[SerializeField] private GameObject		GItem1;
	[SerializeField] private GameObject		GItem2;

	/// <summary>
	/// Same input lock as in the dial logic: it is set while a tap or check runs and stays set
	/// after a correct answer.
	/// </summary>
	private bool btnpush;	

	private int[] SolveCnt   = new int[4];
	/// <summary>
	/// Target value for each wheel as an index into TenkeyColor. For example, 6 selects the colour
	/// (0f, 0.36f, 0.8f).
	/// </summary>
	private int[] AnswerInt  = new int[] { 2, 6, 2, 5 };
	/// <summary>
	/// Wheel values run from 0 to Length-1, so these eight entries also set the wrap point in
	/// TenkeyTap.
	/// </summary>
	private Color[] TenkeyColor  = new Color[] {
		new Color(1f,      1f,      1f,      1f),
		new Color(0,       0,       0,       1f),
		new Color(0.95f,   0.72f,   0f,      1f),
		new Color(0.13f,   0.27f,   0.04f,   1f),
		new Color(0.6f,    0.29f,   0.73f,   1f),
		new Color(0.94f,   0.2f,    0.11f,   1f),
		new Color(0f,      0.36f,   0.8f,    1f),
		new Color(0.89f,   0.36f,   0.09f,   1f),
	};		



	public override void Awake(){
		base.Awake();
	}
	
	public override void Start () {
		base.Start();
		
		toolT.DiaryGet("item_diary_s", false);
		
		stage_group.GetGimmicEvent("Door").DownEvent = new System.Action(
			DoorTap
			);
		
		stage_group.GetGimmicEvent("Rock").DownEvent = new System.Action(
			RockTap
			);
		
		gimmic_item_group.GetGimmicEvent("Diary0").DownEvent = new System.Action(
			DiaryChange
			);
		
		gimmic_item_group.GetGimmicEvent("Diary1").DownEvent = new System.Action(
			Diary1Read
			);

		gimmic_item_group.GetGimmicEvent("CardsHimo").DownEvent = new System.Action(
			CardsHimoTap
			);
		
		gimmic_group.GetGimmicEvent("LibShelfBox").DownEvent = new System.Action(
			LibShelfBoxUp
			);
		
		gimmic_group.GetGimmicEvent("LibShelfBoxTenkey").DownEvent = new System.Action(
			LibShelfBoxTenkeyUp
			);
		
		gimmic_group.GetGimmicEvent("TenkeyBtn0").DownEvent = new System.Action(
			TenkeyTap0
			);
		
		gimmic_group.GetGimmicEvent("TenkeyBtn1").DownEvent = new System.Action(
			TenkeyTap1
			);				
		
		gimmic_group.GetGimmicEvent("TenkeyBtn2").DownEvent = new System.Action(
			TenkeyTap2
			);			
		
		gimmic_group.GetGimmicEvent("TenkeyBtn3").DownEvent = new System.Action(
			TenkeyTap3
			);		
		
		gimmic_group.GetGimmicEvent("TenkeyBtn4").DownEvent = new System.Action(
			TenkeyTap4
			);
		
		gimmic_group.GetGimmicEvent("TenkeyBtn5").DownEvent = new System.Action(
			TenkeyTap5
			);				
		
		gimmic_group.GetGimmicEvent("TenkeyBtn6").DownEvent = new System.Action(
			TenkeyTap6
			);			
		
		gimmic_group.GetGimmicEvent("TenkeyBtn7").DownEvent = new System.Action(
			TenkeyTap7
			);	
		
		gimmic_group.GetGimmicEvent("TenkeyOkBtn").DownEvent = new System.Action(
			TenkeyOkBtnTap
			);

		gimmic_group.GetGimmicEvent("Item0").DownEvent = new System.Action(
			ItemGet0
			);
		
		gimmic_group.GetGimmicEvent("Item1").DownEvent = new System.Action(
			ItemGet1
			);	
		
		gimmic_group.GetGimmicEvent("Item2").DownEvent = new System.Action(
			ItemGet2
			);

		gimmic_item_group.GetGimmicEvent("Item3").DownEvent = new System.Action(
			ItemGet3
			);

		gimmic_group.GetGimmicEvent("Item4").DownEvent = new System.Action(
			ItemGet4
			);

		MedicineBoxUpObj[0].SetActive(true);

	}
	
	public override void StartFeadEnd(){
		Singleton<NGUIManager>.Instance.TextDisp(148);
	}	
	
	public override	void TextUnDisp(int TextNo){

		// Each intro text opens the next one in order, 148, 149, 150, 151, then 152.
		if(TextNo == 148){
			Singleton<NGUIManager>.Instance.TextDisp(149);
		}
		
		if(TextNo == 149){
			Singleton<NGUIManager>.Instance.TextDisp(150);
		}

		if(TextNo == 150){
			Singleton<NGUIManager>.Instance.TextDisp(151);
		}

		if(TextNo == 151){
			Singleton<NGUIManager>.Instance.TextDisp(152);
		}

		// After the last intro text, the controls are enabled for play.
		if(TextNo == 152){

			for(int i=0; i<toolT.UseItemBox.Length; i++){
				toolT.UseItemBox[i].collider2D.enabled = true;
			}
			MapBtn.collider2D.enabled = true;
			toolB.RightBtn.collider2D.enabled = true;
			toolB.RightBtn.GetComponent<UISprite>().enabled = true;
			toolB.LeftBtn.collider2D.enabled = true;
			toolB.LeftBtn.GetComponent<UISprite>().enabled = true;

		}

		// Text 156 comes only from ItemGet4, so picking up that item leads to the clear fade.
		if(TextNo == 156){
			Singleton<NGUIManager>.Instance.GimmicUnDisp();
			StartCoroutine(ClearFead());
		}

	}


	/// <summary>
	/// Opens the shelf box after a correct code: it locks the item boxes, waits 0.5 s, closes the
	/// view, waits 0.5 s, swaps to the open box, then restores the close button and item boxes.
	/// </summary>
	private IEnumerator LibShelfBoxTenkeyClear(){
		
		toolB.UpCloseBtn.SetActive(false);
		
		for(int i=0; i<toolT.UseItemBox.Length; i++){
			toolT.UseItemBox[i].collider2D.enabled = false;
		}
		
		yield return new WaitForSeconds(0.5f);
		
		Singleton<NGUIManager>.Instance.GimmicUnDisp();
		
		toolB.UpCloseBtn.SetActive(false);
		
		yield return new WaitForSeconds(0.5f);
		
		AudioController.Play("正解");
		
		LibShelfBoxTenkeyObj.SetActive(false);
		LibShelfBoxOpenObj.SetActive(true);					
		toolB.UpCloseBtn.SetActive(true);
		
		for(int i=0; i<toolT.UseItemBox.Length; i++){
			toolT.UseItemBox[i].collider2D.enabled = true;
		}
		
		
	}
	
	/// <summary>
	/// Checks all four wheels against AnswerInt. A full match locks the dial permanently, and any
	/// mismatch shows the mismatch text and releases btnpush.
	/// </summary>
	private IEnumerator TenkeyClearCheck(){
		
		if(btnpush == false){
			btnpush = true;
		}else{yield break;}		
		
		AudioController.Play("テンキー");
		
		int clearnum=0;
		
		for(int i=0; i<AnswerInt.Length; i++){
			if(SolveCnt[i] == AnswerInt[i]){
				clearnum++;
			}
		}
		
		if(clearnum == AnswerInt.Length){
			
			LibShelfBoxTenkeyObj.collider2D.enabled = false;
			Lamp[0].SetActive(false);
			Lamp[1].SetActive(true);
			TenkeyOkBtn.collider2D.enabled = false;
			for(int i=0; i<TenkeyBtn.Length; i++){
				TenkeyBtn[i].collider2D.enabled = false;
			}
			
			AudioController.Play("正解");
			
			StartCoroutine(LibShelfBoxTenkeyClear());
		}else{
			Singleton<NGUIManager>.Instance.TextDisp((int)CSVData3.Conversation.TenkeyDifferent);
			btnpush = false;
		}
		
	}
	
	private void TenkeyOkBtnTap(){
		StartCoroutine(TenkeyClearCheck());
	}
	
	private IEnumerator TenkeyTap(int No, string Place){
		
		if(btnpush == false){
			btnpush = true;
		}else{yield break;}	
		
		AudioController.Play("テンキー");
		
		int btnno = No;
		
		if(Place == "B"){
			btnno = No+4;
		}
		
		// Buttons 0..3 turn wheels up and 4..7 turn them down, so a down button's index is No + 4;
		// the others stay off for the 0.15 s step.
		for(int i=0; i<TenkeyBtn.Length; i++){
			if(i != btnno){
				TenkeyBtn[i].collider2D.enabled = false;
			}
		}
		
		TextForcingClose();
		
		if(Place == "T"){
			SolveCnt[No] ++;
		}else if(Place == "B"){
			SolveCnt[No] --;
		}
		
		// With eight colours, value 7 up reaches 8 and wraps to 0, while 0 down reaches -1 and
		// wraps to 7.
		if(SolveCnt[No] == TenkeyColor.Length){
			SolveCnt[No] = 0;
		}
		if(SolveCnt[No] == -1){
			SolveCnt[No] = TenkeyColor.Length-1;
		}

		// The wheel's state is shown only through the sprite tint taken from the colour table.
		Number[No].color = TenkeyColor[SolveCnt[No]];
		
		yield return new WaitForSeconds(0.15f);
		
		btnpush = false;
		
		for(int i=0; i<TenkeyBtn.Length; i++){
			TenkeyBtn[i].collider2D.enabled = true;
		}
	}
	
	/// <summary>
	/// Buttons 0..3 raise wheels 0..3 and buttons 4..7 lower the same wheels.
	/// </summary>
	private void TenkeyTap0(){ StartCoroutine(TenkeyTap(0, "T")); }
	private void TenkeyTap1(){ StartCoroutine(TenkeyTap(1, "T")); }
	private void TenkeyTap2(){ StartCoroutine(TenkeyTap(2, "T")); }
	private void TenkeyTap3(){ StartCoroutine(TenkeyTap(3, "T")); }
	private void TenkeyTap4(){ StartCoroutine(TenkeyTap(0, "B")); }
	private void TenkeyTap5(){ StartCoroutine(TenkeyTap(1, "B")); }
	private void TenkeyTap6(){ StartCoroutine(TenkeyTap(2, "B")); }
	private void TenkeyTap7(){ StartCoroutine(TenkeyTap(3, "B")); }	

	private void LibShelfBoxUp(){}
	private void LibShelfBoxTenkeyUp(){}
	
	/// <summary>
	/// Acts only when the selected item is the scissors: the scissors are consumed, the string is
	/// hidden, and the collider of Item[3] is enabled so the card pickup becomes tappable.
	/// </summary>
	private void CardsHimoTap(){
		for(int i=0; i<toolT.ItemBox.Length; i++) {
			if(toolT.ItemPushFlg[i]){
				if(toolT.SpriteName[i] == "item_scissors_s"){
					AudioController.Play("ハサミ");
					Singleton<NGUIManager>.Instance.ItemDelete(toolT.SpriteName[i]);
					CardsHimoObj.SetActive(false);
					Item[3].collider2D.enabled = true;
				}
			}
		}
	}

	private void DiaryChange(){
		AudioController.Play("ページめくり");
		DiaryObj[0].SetActive(false);
		DiaryObj[1].SetActive(true);
	}
	
	private void Diary1Read(){
		AudioController.Play("ページめくり");
		Singleton<NGUIManager>.Instance.DiaryPageDisp();
	}

	private void DoorTap(){
		AudioController.Play("ドア開かない");
		Singleton<NGUIManager>.Instance.TextDisp((int)CSVData3.Conversation.Door);
	}

	private void RockTap(){
		Singleton<NGUIManager>.Instance.TextDisp((int)CSVData3.Conversation.Pise0044);
	}

	public override void GimmicItemUnDisp(string Name){
		
		// Closing the diary resets it to its first view.
		if(Name == "item_diary_s"){
			DiaryObj[0].SetActive(true);
			DiaryObj[1].SetActive(false);
		}

	}

	/// <summary>
	/// Hides the pickup and its GItem companion, adds the item to the inventory, and shows its
	/// text; ItemGet1 and ItemGet2 work the same way.
	/// </summary>
	private void ItemGet0(){
		Item[0].gameObject.SetActive(false);
		GItem0.SetActive(false);
		Singleton<NGUIManager>.Instance.ItemGet("item_scissors_s");
		Singleton<NGUIManager>.Instance.TextDisp(29);
	}

	private void ItemGet1(){
		Item[1].gameObject.SetActive(false);
		GItem1.SetActive(false);
		Singleton<NGUIManager>.Instance.ItemGet("item_calender_s");
		Singleton<NGUIManager>.Instance.TextDisp(153);
	}
	
	private void ItemGet2(){
		Item[2].gameObject.SetActive(false);
		GItem2.SetActive(false);
		Singleton<NGUIManager>.Instance.ItemGet("item_cards_s");
		Singleton<NGUIManager>.Instance.TextDisp(154);
	}
	
	/// <summary>
	/// Replaces the "item_cards_s" entry in the inventory with the single "item_card_s".
	/// </summary>
	private void ItemGet3(){
		Item[3].gameObject.SetActive(false);
		Singleton<NGUIManager>.Instance.ItemDelete("item_cards_s");
		Singleton<NGUIManager>.Instance.ItemGet("item_card_s");
		Singleton<NGUIManager>.Instance.TextDisp(155);
	}	
	/// <summary>
	/// Disables the map, item boxes and arrows before text 156, so no other action can run until
	/// that text closes and the clear fade starts.
	/// </summary>
	private void ItemGet4(){

		AudioController.Play("アイテムゲット");
		
		MapBtn.collider2D.enabled = false;
		for(int i=0; i<toolT.UseItemBox.Length; i++){
			toolT.UseItemBox[i].collider2D.enabled = false;
		}
		toolB.LeftBtn.collider2D.enabled = false;
		toolB.RightBtn.collider2D.enabled = false;
		toolB.LeftBtn.GetComponent<UISprite>().enabled = false;
		toolB.RightBtn.GetComponent<UISprite>().enabled = false;
		
		Item[4].gameObject.SetActive(false);
		Singleton<NGUIManager>.Instance.TextDisp(156);
	}
}
