/*
 * Runs one stage's puzzle scene. Start binds each named tap target to a handler here, and keeps
 * the item boxes unclickable until the opening text 140 is closed. A four-wheel dial holds its
 * digits in SolveCnt, and the OK button compares them with AnswerInt; a match opens the box
 * through a short timed coroutine. Placing both the lens and the mirror into the microscope shows
 * text 147, and closing that text starts ClearFead. The btnpush flag is shared by TenkeyTap and
 * TenkeyClearCheck, so only one dial action runs at a time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GM_St11 : GM_Base {

	/// <summary>
	/// Index 0 and 1 are two views of the diary. DiaryChange swaps from 0 to 1, and
	/// GimmicItemUnDisp swaps back when the diary closes.
	/// </summary>
	[SerializeField] private GameObject[]		DiaryObj;
	[SerializeField] private SpriteRenderer[]	Item;
	[SerializeField] private GameObject			GItem0;

	[SerializeField] private GameObject	CartWoodBoxTenkeyObj;
	[SerializeField] private GameObject CartWoodBoxOpenObj;
	[SerializeField] private GameObject	TenkeyOkBtn;
	[SerializeField] private SpriteRenderer[]	TenkeyBtn;
	[SerializeField] private tk2dSprite[]		Number;
	[SerializeField] private GameObject[]		Lamp;

	/// <summary>
	/// Current digit of each wheel, kept in 0..9 and starting at all zeros. Index i matches
	/// Number[i] and AnswerInt[i].
	/// </summary>
	private int[] SolveCnt   = new int[4];
	/// <summary>
	/// Combination that TenkeyClearCheck compares position by position against SolveCnt.
	/// </summary>
	private int[] AnswerInt  = new int[] { 1, 2, 2, 4 };

	/// <summary>
	/// Entries 0 and 1 are two views that LensTap0 and LensTap1 toggle. Entry 2 is shown once the
	/// lens is placed in the microscope; MirrorObj follows the same layout.
	/// </summary>
	[SerializeField] private GameObject[] LensObj;
	[SerializeField] private GameObject[] MirrorObj;
	[SerializeField] private GameObject MicroscopeObj;
	[SerializeField] private GameObject MapBtn;

	/// <summary>
	/// Input lock set at the start of TenkeyTap and TenkeyClearCheck, so a tap made while it is set
	/// exits at once. It is cleared after the 0.15 s step or after a wrong answer, and stays set
	/// after a correct one, which keeps the dial locked.
	/// </summary>
	private bool btnpush;
	

	public override void Awake(){
		base.Awake();
	}

	public override void Start () {		
		base.Start();

		toolT.DiaryGet("item_diary_s", false);

		// Each lookup replaces the DownEvent of the gimmick with that name, so tapping it calls
		// the bound method. The names must match objects in stage_group, gimmic_item_group or
		// gimmic_group.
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
				
		gimmic_group.GetGimmicEvent("CartWoodBox").DownEvent = new System.Action(
			CartWoodBoxUp
			);

		gimmic_group.GetGimmicEvent("CartWoodBoxTenkey").DownEvent = new System.Action(
			CartWoodBoxTenkeyUp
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

		gimmic_item_group.GetGimmicEvent("Lens0").DownEvent = new System.Action(
			LensTap0
			);

		gimmic_item_group.GetGimmicEvent("Lens1").DownEvent = new System.Action(
			LensTap1
			);	

		gimmic_item_group.GetGimmicEvent("Mirror0").DownEvent = new System.Action(
			MirrorTap0
			);

		gimmic_item_group.GetGimmicEvent("Mirror1").DownEvent = new System.Action(
			MirrorTap1
			);	

		gimmic_item_group.GetGimmicEvent("Microscope").DownEvent = new System.Action(
			MicroscopeTap
			);	

		gimmic_group.GetGimmicEvent("Item0").DownEvent = new System.Action(
			ItemGet0
			);

		stage_group.GetGimmicEvent("Item1").DownEvent = new System.Action(
			ItemGet1
			);	

		gimmic_group.GetGimmicEvent("Item2").DownEvent = new System.Action(
			ItemGet2
			);


		MedicineBoxUpObj[0].SetActive(true);

		// The item boxes stay unclickable during the opening text; TextUnDisp turns them back on
		// when text 140 closes.
		for(int i=0; i<toolT.UseItemBox.Length; i++){
			toolT.UseItemBox[i].collider2D.enabled = false;
		}

	}

	public override void StartFeadEnd(){
		Singleton<NGUIManager>.Instance.TextDisp(140);
	}
	
	/// <summary>
	/// Dispatches on which text was closed. Text 140 unlocks the item boxes, map and arrow buttons.
	/// Texts 145 and 146 check whether both microscope parts are in place. Text 147 starts the
	/// clear fade.
	/// </summary>
	public override	void TextUnDisp(int TextNo){

		if(TextNo == 140){
			for(int i=0; i<toolT.UseItemBox.Length; i++){
				toolT.UseItemBox[i].collider2D.enabled = true;
			}
			MapBtn.collider2D.enabled = true;
			toolB.RightBtn.collider2D.enabled = true;
			toolB.RightBtn.GetComponent<UISprite>().enabled = true;
			toolB.LeftBtn.collider2D.enabled = true;
			toolB.LeftBtn.GetComponent<UISprite>().enabled = true;
		}

		if(TextNo == 145 || TextNo == 146){

			// Only when both the lens and the mirror are placed are the arrows hidden and text 147
			// shown. Closing text 147 then reaches the ClearFead branch below.
			if(LensObj[2].activeSelf && MirrorObj[2].activeSelf){

				toolB.LeftBtn.collider2D.enabled = false;
				toolB.RightBtn.collider2D.enabled = false;
				toolB.LeftBtn.GetComponent<UISprite>().enabled = false;
				toolB.RightBtn.GetComponent<UISprite>().enabled = false;

				Singleton<NGUIManager>.Instance.TextDisp(147);
			}

		}
		if(TextNo == 147){
			StartCoroutine(ClearFead());
		}
	}

	/// <summary>
	/// Looks for a selected item (ItemPushFlg) whose sprite is the lens or the mirror. That item is
	/// deleted from the inventory and its counterpart under the microscope is shown along with its
	/// text.
	/// </summary>
	private void MicroscopeTap(){
		
		
		bool GetFlg = false;
		string ItemName = string.Empty;
		
		for(int i=0; i<toolT.ItemBox.Length; i++) {
			if(toolT.ItemPushFlg[i]){
				if(toolT.SpriteName[i] == "item_lens_01_s" || toolT.SpriteName[i] == "item_mirror_s"){
					GetFlg = true; 
					ItemName = toolT.SpriteName[i];
				} 
				
			}
		}
		
		if(GetFlg){
			Singleton<NGUIManager>.Instance.ItemDelete(ItemName);
			if(ItemName == "item_lens_01_s"){
				LensObj[2].SetActive(true);
				Singleton<NGUIManager>.Instance.TextDisp(145);
			}
			if(ItemName == "item_mirror_s"){
				MirrorObj[2].SetActive(true);
				Singleton<NGUIManager>.Instance.TextDisp(146);
			}
			// Once the second part is placed, the map and the item boxes are disabled so nothing
			// can interrupt before text 147 appears.
			if(LensObj[2].activeSelf && MirrorObj[2].activeSelf){
				MapBtn.collider2D.enabled = false;
				for(int i=0; i<toolT.UseItemBox.Length; i++){
					toolT.UseItemBox[i].collider2D.enabled = false;
				}
			}
			
		}

	}

	/// <summary>
	/// Runs after a correct code. It hides the close button and item boxes, waits 0.5 s, closes the
	/// gimmick view, waits another 0.5 s, swaps the locked box for the open one, then restores the
	/// close button and item boxes.
	/// </summary>
	private IEnumerator CartWoodBoxTenkeyClear(){
		
		toolB.UpCloseBtn.SetActive(false);
		
		for(int i=0; i<toolT.UseItemBox.Length; i++){
			toolT.UseItemBox[i].collider2D.enabled = false;
		}
		
		yield return new WaitForSeconds(0.5f);
		
		Singleton<NGUIManager>.Instance.GimmicUnDisp();
		
		toolB.UpCloseBtn.SetActive(false);
		
		yield return new WaitForSeconds(0.5f);
		
		AudioController.Play("正解");
		
		CartWoodBoxTenkeyObj.SetActive(false);
		CartWoodBoxOpenObj.SetActive(true);					
		toolB.UpCloseBtn.SetActive(true);
		
		for(int i=0; i<toolT.UseItemBox.Length; i++){
			toolT.UseItemBox[i].collider2D.enabled = true;
		}


	}

	/// <summary>
	/// Counts the wheels that equal their AnswerInt entry, and only a full count opens the box. For
	/// example, {1,2,2,3} gives clearnum 3, not 4, so the mismatch text is shown and the lock is
	/// released.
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
			
			// Every dial collider is turned off and btnpush is left set, so the solved combination
			// can no longer change.
			CartWoodBoxTenkeyObj.collider2D.enabled = false;
			Lamp[0].SetActive(false);
			Lamp[1].SetActive(true);
			TenkeyOkBtn.collider2D.enabled = false;
			for(int i=0; i<TenkeyBtn.Length; i++){
				TenkeyBtn[i].collider2D.enabled = false;
			}
			
			AudioController.Play("正解");
			
			StartCoroutine(CartWoodBoxTenkeyClear());
		}else{
			Singleton<NGUIManager>.Instance.TextDisp((int)CSVData3.Conversation.TenkeyDifferent);
			btnpush = false;
		}
		
	}

	private void TenkeyOkBtnTap(){
		StartCoroutine(TenkeyClearCheck());
	}

	/// <summary>
	/// No is the wheel index 0..3; Place "T" turns the wheel up and "B" turns it down.
	/// </summary>
	private IEnumerator TenkeyTap(int No, string Place){

		if(btnpush == false){
			btnpush = true;
		}else{yield break;}	

		AudioController.Play("テンキー");

		int btnno = No;

		if(Place == "B"){
			btnno = No+4;
		}

		// All other buttons stop taking input for the 0.15 s step; the pressed one keeps its
		// collider. Buttons 0..3 turn wheels up and 4..7 turn them down, so a down button's index
		// is No + 4.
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

		// Wraps around, so 9 up becomes 10, which is reset to 0, and 0 down becomes -1, which is
		// reset to 9.
		if(SolveCnt[No] == 10){
			SolveCnt[No] = 0;
		}
		if(SolveCnt[No] == -1){
			SolveCnt[No] = 9;
		}

		// tk2dSprite.SetSprite looks the sprite up by name, so the sprites for the digits must be
		// named "0" through "9".
		Number[No].SetSprite(SolveCnt[No].ToString());

		// After a short pause the lock is released and every button takes input again, including
		// those turned off above.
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

	private void CartWoodBoxUp(){}
	private void CartWoodBoxTenkeyUp(){}

	/// <summary>
	/// Shows the lens's second view with text 144; LensTap1 reverses this and brings back the item
	/// close button.
	/// </summary>
	private void LensTap0(){
		AudioController.Play("ボタン");
		LensObj[0].SetActive(false);
		LensObj[1].SetActive(true);
		Singleton<NGUIManager>.Instance.TextDisp(144);
	}
	private void LensTap1(){
		AudioController.Play("ボタン");
		LensObj[0].SetActive(true);
		LensObj[1].SetActive(false);
		TextForcingClose();
		toolB.UpItemCloseBtn.SetActive(true);
	}	
	private void MirrorTap0(){
		AudioController.Play("ボタン");
		MirrorObj[0].SetActive(false);
		MirrorObj[1].SetActive(true);
		Singleton<NGUIManager>.Instance.TextDisp(144);		
	}
	private void MirrorTap1(){
		AudioController.Play("ボタン");
		MirrorObj[0].SetActive(true);
		MirrorObj[1].SetActive(false);	
		toolB.UpItemCloseBtn.SetActive(true);		
	}

	private void DoorTap(){
		AudioController.Play("ドア開かない");
		Singleton<NGUIManager>.Instance.TextDisp((int)CSVData3.Conversation.Door);
	}

	private void RockTap(){
		Singleton<NGUIManager>.Instance.TextDisp((int)CSVData3.Conversation.Pise0044);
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
	
	/// <summary>
	/// Records the displayed item name. If the mirror or lens view was left on its second state,
	/// text 144 is shown again.
	/// </summary>
	public override void GimmicItemDisp(string Name){
		
		GimmicItemName = Name;
		
		if(Name == "item_mirror_s"){
			if(MirrorObj[1].activeSelf){
				Singleton<NGUIManager>.Instance.TextDisp(144);
			}
		}

		if(Name == "item_lens_01_s"){
			if(LensObj[1].activeSelf){
				Singleton<NGUIManager>.Instance.TextDisp(144);
			}
		}

	}

	/// <summary>
	/// Closing the diary resets it to its first view, so the next opening starts at DiaryObj[0].
	/// </summary>
	public override void GimmicItemUnDisp(string Name){
		
		if(Name == "item_diary_s"){
			DiaryObj[0].SetActive(true);
			DiaryObj[1].SetActive(false);
		}

	}

	/// <summary>
	/// Hides the pickup and its GItem0 companion, adds the lens to the inventory, and shows its
	/// text. ItemGet1 and ItemGet2 do the same for the mirror and the microscope.
	/// </summary>
	private void ItemGet0(){
		Item[0].gameObject.SetActive(false);
		GItem0.SetActive(false);
		Singleton<NGUIManager>.Instance.ItemGet("item_lens_01_s");
		Singleton<NGUIManager>.Instance.TextDisp(141);
		
	}
	private void ItemGet1(){
		Item[1].gameObject.SetActive(false);
		Singleton<NGUIManager>.Instance.ItemGet("item_mirror_s");
		Singleton<NGUIManager>.Instance.TextDisp(142);
	}
	private void ItemGet2(){
		Item[2].gameObject.SetActive(false);
		Singleton<NGUIManager>.Instance.ItemGet("item_microscope_s");
		Singleton<NGUIManager>.Instance.TextDisp(143);
	}	
}
