/*
 * Runs stage 3's scale and code-box puzzles on top of the shared stage logic in GM_Base. Start
 * binds tap handlers to named gimmicks, and TextUnDisp chains the intro lines ST3_0 to ST3_5. A
 * weight selected in the inventory and tapped onto the dish plays a needle animation, and the
 * animation's end callbacks reopen taps and show that weight's reading. Three code columns are
 * stepped with the up and down keys, and when SolveCnt matches AnswerInt the map box opens to
 * reveal Item[3]. Taking it shows Item3GET, and closing that text starts the clear fade.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// ステージ３の管理クラス
/// 
/// </summary>
public class GM_St3 : GM_Base
{
	/// <summary>
	/// Indices 0 to 2 are the three weight pickups; index 3 is the prize shown once the map box
	/// opens.
	/// </summary>
	[SerializeField] private SpriteRenderer[] Item;
	/// <summary>
	/// Indexed like NeedleAnimeNo: 0 triangle, 1 square, 2 star. A bottle is active only while its
	/// weight is on the dish.
	/// </summary>
	[SerializeField] private GameObject[]   ItemBottle;

	[SerializeField] private Animation WeightAnim;
	[SerializeField] private GameObject WightDish;
	[SerializeField] private GameObject WeightBaseObj;

	/// <summary>
	/// Weight currently on the scale: 0 triangle, 1 square, 2 star. It picks the clip, bottle and
	/// reading text, and keeps its value after the needle returns.
	/// </summary>
	private int				    NeedleAnimeNo = 0;

	[SerializeField] private GameObject			MapHintObj;

	[SerializeField] private GameObject			TenkeyOkBtn;
	[SerializeField] private SpriteRenderer[]	TenkeyBtn;

	[SerializeField] private tk2dSprite[]		Number;

	[SerializeField] private GameObject[]		Lamp;

	private bool		        ClearFlg    = false;

	[SerializeField] private GameObject			MapBoxTenkeyObj;
	[SerializeField] private GameObject			MapBoxOpenObj;

	[SerializeField] private UISprite			MapBtn;

	/// <summary>
	/// Rise clips indexed by NeedleAnimeNo; the matching return clip is the same name plus "Back".
	/// </summary>
	private string[] NeedleAnimeName = new string[] {"NeedleTriangle" ,"NeedleSquare" ,"NeedleStar" };

	/// <summary>
	/// Sprite for each digit value, indexed by SolveCnt; its length of 10 is also where a digit
	/// wraps.
	/// </summary>
	private string[] SpriteName		 = new string[] {"a","u","m","h","t","w","e","p","z","r"};
	/// <summary>
	/// Current digit of each of the three code columns, kept in 0..9.
	/// </summary>
	private int[]	 SolveCnt        = new int[3];
	/// <summary>
	/// Digits the columns must show, compared position by position with SolveCnt.
	/// </summary>
	private int[]	 AnswerInt		 = new int[]	{2,0,7};

	/// <summary>
	/// Held while a key or OK coroutine runs, so overlapping taps are dropped.
	/// </summary>
	private bool	btnpush			=false;
	/// <summary>
	/// True from placing a weight until the return clip ends; WeightBaseTap uses it to choose its
	/// text.
	/// </summary>
	private bool	weight_flg		=false;


	#region /***** Awake *****/
	public override void Awake()
	{
		base.Awake();
	}
	#endregion


	#region /***** Start *****/
	public override void Start()
	{
		base.Start();

		toolB.RightBtn.SetActive(false);

		//ギミックタップの配置
		stage_group.GetGimmicEvent("MapBox").DownEvent				= MapBoxUpTap;
		gimmic_group.GetGimmicEvent("MapBoxTenkey").DownEvent		= MapBoxTenkeyUpTap;
		gimmic_group.GetGimmicEvent("MapHint").DownEvent			= MapHintUpTap;

		gimmic_group.GetGimmicEvent("TenkeyBtn0").DownEvent			= TenkeyTap0;
		gimmic_group.GetGimmicEvent("TenkeyBtn1").DownEvent			= TenkeyTap1;
		gimmic_group.GetGimmicEvent("TenkeyBtn2").DownEvent			= TenkeyTap2;
		gimmic_group.GetGimmicEvent("TenkeyBtn3").DownEvent			= TenkeyTap3;
		gimmic_group.GetGimmicEvent("TenkeyBtn4").DownEvent			= TenkeyTap4;
		gimmic_group.GetGimmicEvent("TenkeyBtn5").DownEvent			= TenkeyTap5;
		gimmic_group.GetGimmicEvent("TenkeyOkBtn").DownEvent		= TenkeyOkBtnTap;


		gimmic_group.GetGimmicEvent("Item0").DownEvent				= ItemGet0;
		stage_group.GetGimmicEvent("Item1").DownEvent				= ItemGet1;
		stage_group.GetGimmicEvent("Item2").DownEvent				= ItemGet2;
		gimmic_group.GetGimmicEvent("Item3").DownEvent				= ItemGet3;

		gimmic_item_group.GetGimmicEvent("WeightTriangleObj").DownEvent	= WeightTriangleTap;
		gimmic_item_group.GetGimmicEvent("WeightSquareObj").DownEvent	= WeightSquareTap;
		gimmic_item_group.GetGimmicEvent("WeightStarObj").DownEvent		= WeightStarTap;

		gimmic_group.GetGimmicEvent("Weight").DownEvent				= WeightTap;

		gimmic_group.GetGimmicEvent("WightDish").DownEvent			= WightDishTap;
		gimmic_group.GetGimmicEvent("WeightBase").DownEvent			= WeightBaseTap;

		gimmic_group.GetGimmicEvent("ItemTriangle").DownEvent			= ItemTriangleTap;
		gimmic_group.GetGimmicEvent("ItemSquare").DownEvent				= ItemSquareTap;
		gimmic_group.GetGimmicEvent("ItemStar").DownEvent				= ItemStarTap;


		//見開き戻す
		MedicineBoxUpObj[0].SetActive(true);


	}
	#endregion

	public override void StartFeadEnd()
	{
		//会話
		NGUIManager.Instance.TextDisp((int)CSVData3.Conversation.ST3_0);
	}

	//NGUIの共通処理が終わった時にステージ個別用の会話を呼び出すメソッド
	public override void TextUnDisp(int TextNo)
	{
		//会話が終わって移動可能になった時
		if(TextNo == (int)CSVData3.Conversation.ST3_0){
			// Each finished intro line opens the next, so ST3_0 through ST3_5 play as one
			// sequence.
			NGUIManager.Instance.TextDisp((int)CSVData3.Conversation.ST3_1);
		}
		//会話が終わって移動可能になった時
		if(TextNo == (int)CSVData3.Conversation.ST3_1){
			NGUIManager.Instance.TextDisp((int)CSVData3.Conversation.ST3_2);
		}

		//会話が終わって移動可能になった時
		if(TextNo == (int)CSVData3.Conversation.ST3_2){
			NGUIManager.Instance.TextDisp((int)CSVData3.Conversation.ST3_3);
		}

		//会話が終わって移動可能になった時
		if(TextNo == (int)CSVData3.Conversation.ST3_3){
			NGUIManager.Instance.TextDisp((int)CSVData3.Conversation.ST3_4);
		}

		//会話が終わって移動可能になった時
		if(TextNo == (int)CSVData3.Conversation.ST3_4){
			NGUIManager.Instance.TextDisp((int)CSVData3.Conversation.ST3_5);
		}



		//ステージをクリアした時にフェイドを演出を行う
		if(TextNo == (int)CSVData3.Conversation.Item3GET){
			//移動無効
			toolB.LeftBtn.collider2D	.enabled					= false;
			// Hiding both move buttons and turning off their colliders keeps the view from
			// changing while ClearFead runs.
			toolB.LeftBtn.GetComponent<UISprite>().enabled			= false;
			toolB.RightBtn.collider2D	.enabled					= false;
			toolB.RightBtn.GetComponent<UISprite>().enabled			= false;
			StartCoroutine(ClearFead());
		}
	}




	#region /***** 引き出し開けました *****/
	public override void DrawerTap1()
	{
		// Item[0] is visible and tappable only while drawer 1 is open; DrawerUpTap1 reverses this.
		Item[0]									.enabled	= true;
		Item[0]	.collider2D						.enabled	= true;

		base.DrawerTap1();
	}
	#endregion

	#region /***** 引き出し閉じました *****/
	public override void DrawerUpTap1()
	{
		Item[0]									.enabled	= false;
		Item[0]	.collider2D						.enabled	= false;

		base.DrawerUpTap1();
	}
	#endregion
	
	/// <summary>
	/// Plays the box opening after a correct code. It blocks closing and the item slots, waits
	/// 0.5s, closes the gimmick view, waits another 0.5s, then swaps the closed box for the open
	/// one and shows Item[3]. The slots reopen only at the end.
	/// </summary>
	IEnumerator MapBoxTenkeyClear()
	{
		//地図閉じる
		//地図閉じれないようにする
		toolB.UpCloseBtn.SetActive(false);
		for(int i=0;i<toolT.UseItemBox.Length;i++){
			toolT.UseItemBox[i]	.gameObject.collider2D	.enabled  = false;
		}
		yield return new WaitForSeconds(.5f);
		NGUIManager.Instance.GimmicUnDisp();
		toolB.UpCloseBtn.SetActive(false);
		//地図閉じる

		yield return new WaitForSeconds(.5f);

		AudioController.Play("正解");

		//箱開く
		MapBoxTenkeyObj	.SetActive(false);
		MapBoxOpenObj	.SetActive(true);
		Item[3]			.gameObject.SetActive(true);
		GimmicName		= string.Empty;


		//地図閉じれるようにする
		for(int i=0;i<toolT.UseItemBox.Length;i++){
			toolT.UseItemBox[i]	.gameObject.collider2D	.enabled	= true;
		}
	}
	
	//答え
	IEnumerator TenkeyClearCheck()
	{
		// Shares the lock with TenkeyTap, so OK does nothing while a key is still stepping.
		if(btnpush==false){
			btnpush = true;
		}else{
			yield break;
		}
		
		AudioController.Play("テンキー");
		int clearnum=0;
		// Counts matching columns. With AnswerInt {2,0,7}, SolveCnt {2,0,7} gives 3 and opens the
		// box, while {2,0,6} gives 2 and shows TenkeyDifferent.
		for(int i=0 ; i<AnswerInt.Length ; i++){
			if(SolveCnt[i] == AnswerInt[i] ){
				clearnum++;
			}
		}

		
		//答えあってたら箱開く
		if(clearnum == AnswerInt.Length ){
			Lamp[0]					.SetActive(false);
			Lamp[1]					.SetActive(true);


			// Box, OK, hint and key colliders go off so the solved code can't be touched. btnpush
			// stays true on this path, so any later key tap returns at once.
			MapBoxTenkeyObj	.collider2D	.enabled		= false;
			TenkeyOkBtn		.collider2D	.enabled		= false;
			MapHintObj		.collider2D	.enabled		= false;
			for(int i=0;i<TenkeyBtn.Length;i++){
				TenkeyBtn[i]			.collider2D	.enabled	= false;
			}

			StartCoroutine(MapBoxTenkeyClear());

			yield break;
		}
		
		NGUIManager.Instance.TextDisp((int)CSVData3.Conversation.TenkeyDifferent);
		
		// The lock is released only on a wrong answer.
		btnpush	= false;
		
		
	}






	#region /***** TenkeyOkBtn.cs*****/
	void TenkeyOkBtnTap()
	{
		StartCoroutine(TenkeyClearCheck());
	}
	#endregion


	#region /***** TenkeyTap0-5.cs*****/
	/// <summary>
	/// Steps one column: No is the column 0 to 2, Place "T" adds one and "B" subtracts one. The
	/// other keys are off for 0.15s so taps can't overlap.
	/// </summary>
	IEnumerator TenkeyTap(int No,string Place)
	{
		if(btnpush==false){
			btnpush = true;
		}else{
			yield break;
		}

		AudioController.Play("テンキー");

		// Key index in TenkeyBtn: top keys are 0 to 2 and bottom keys 3 to 5. For example, column
		// 1 with "B" is key 4, the only key left enabled.
		int btnno	=	No; 
		if(Place == "B"){
			btnno	= No+3;
		}
		for(int i=0;i<TenkeyBtn.Length;i++){
			if(i != btnno){
				TenkeyBtn[i]			.collider2D	.enabled	= false;
			}
		}
		TextForcingClose();
		if(Place == "T"){
			SolveCnt[No]	++;
		}
		if(Place == "B"){
			SolveCnt[No]	--;
		}
		// Wraps the digit: 9 stepped up becomes 10 and then 0, and 0 stepped down becomes -1 and
		// then 9.
		if(SolveCnt[No] == SpriteName.Length ){
			SolveCnt[No] = 0;
		}
		if(SolveCnt[No] == -1 ){
			SolveCnt[No] = 9;
		}
		Number[No]	.SetSprite(SpriteName[SolveCnt[No]]);

		
		// After the delay the lock is released and every key is enabled again.
		yield return new WaitForSeconds(.15f);
		btnpush = false;
		
		for(int i=0;i<TenkeyBtn.Length;i++){
			TenkeyBtn[i]			.collider2D	.enabled	= true;
		}
	}
	//TenkeyTap0
	void TenkeyTap0()
	{
		StartCoroutine(TenkeyTap(0,"T"));
	}
	//TenkeyTap1
	void TenkeyTap1()
	{
		StartCoroutine(TenkeyTap(1,"T"));
	}
	//TenkeyTap2
	void TenkeyTap2()
	{
		StartCoroutine(TenkeyTap(2,"T"));
	}
	//TenkeyTap3
	void TenkeyTap3()
	{
		// Keys 3 to 5 map back to columns 0 to 2 with "B", so they step the same digits downward.
		StartCoroutine(TenkeyTap(0,"B"));
	}
	//TenkeyTap4
	void TenkeyTap4()
	{
		StartCoroutine(TenkeyTap(1,"B"));
	}
	//TenkeyTap5
	void TenkeyTap5()
	{
		StartCoroutine(TenkeyTap(2,"B"));
	}
	#endregion

	#region /***** MapBoxUpTap.cs *****/
	void MapBoxUpTap()
	{
	}
	#endregion


	#region /***** MapBoxTenkeyUpTap.cs *****/
	void MapBoxTenkeyUpTap()
	{


	}
	#endregion


	#region /***** MapHintUpTap.cs *****/
	void MapHintUpTap()
	{
		NGUIManager.Instance.TextDisp((int)CSVData3.Conversation.ST3_MapHint);
		
	}
	#endregion


	#region /***** キーホルダー三角クリック *****/
	void WeightTriangleTap()
	{
		NGUIManager.Instance.TextDisp((int)CSVData3.Conversation.ST3_Trian0);
	}
	#endregion


	#region /***** キーホルダー四角クリック *****/
	void WeightSquareTap()
	{
		NGUIManager.Instance.TextDisp((int)CSVData3.Conversation.ST3_Square0);
	}
	#endregion


	#region /***** キーホルダー星クリック *****/
	void WeightStarTap()
	{

		NGUIManager.Instance.TextDisp((int)CSVData3.Conversation.ST3_Star0);
	}
	#endregion



	#region /***** WeightTap.cs *****/
	void WeightTap()
	{

	}
	#endregion
	/// <summary>
	/// Runs when the dish is tapped with an inventory item selected. It scans toolT for a pushed
	/// slot holding one of the three weights; if several match, the last one wins. That item is
	/// removed, its bottle shown, and its rise clip played.
	/// </summary>
	void WightDishTap()
	{
		bool	flg = false;
		string	key = string.Empty;
		for(int i=0;i<toolT.ItemBox.Length;i++){//ループ開始
			if(toolT.ItemPushFlg[i]){
				if(toolT.SpriteName[i] == "item_weight_triangle_s" || toolT.SpriteName[i] == "item_weight_square_s" || toolT.SpriteName[i] == "item_weight_star_s" ){
					flg = true;
					key = toolT.SpriteName[i];
				}
			}
		}
		

		if(flg){
			WightDish.collider2D	.enabled = false;
			NGUIManager.Instance.ItemDelete(key);

			// Triangle keeps the default 0; square becomes 1 and star 2.
			int	No = 0;
		
			if(key == "item_weight_square_s")	No = 1;
			if(key == "item_weight_star_s")		No = 2;
	
			
			NeedleAnimeNo = No;
			ItemBottle[No]		.SetActive(true);
			
			// Dish and base stay untappable until NeedleAnimationEnd, and the dish until
			// NeedleAnimationBackEnd.
			WeightBaseObj.collider2D.enabled = false;
			
			weight_flg = true;

			WeightAnim	.Play(NeedleAnimeName[No]);

			AudioController.Play("分銅");
		}

	}
	/// <summary>
	/// Before a weight is placed, this shows the WeightBase text. Afterwards it repeats the current
	/// weight's reading, the same text NeedleAnimationEnd shows.
	/// </summary>
	void WeightBaseTap()
	{



		//さわってない状態
		if(weight_flg == false){
			NGUIManager.Instance.TextDisp((int)CSVData3.Conversation.WeightBase);
		}else{
			if(NeedleAnimeNo == 0)	NGUIManager.Instance.TextDisp((int)CSVData3.Conversation.Weight0043);	
			if(NeedleAnimeNo == 1)	NGUIManager.Instance.TextDisp((int)CSVData3.Conversation.Weight0144);	
			if(NeedleAnimeNo == 2)	NGUIManager.Instance.TextDisp((int)CSVData3.Conversation.Weight0245);	
		}



	}

	//分銅上がり切った時
	public void NeedleAnimationEnd(){
		// Called when the rise ends: the bottle becomes tappable so the weight can be taken back,
		// and the base reopens.
		ItemBottle[NeedleAnimeNo].collider2D.enabled = true;
		WeightBaseObj.collider2D.enabled = true;


		if(NeedleAnimeNo == 0)	NGUIManager.Instance.TextDisp((int)CSVData3.Conversation.Weight0043);	
		if(NeedleAnimeNo == 1)	NGUIManager.Instance.TextDisp((int)CSVData3.Conversation.Weight0144);	
		if(NeedleAnimeNo == 2)	NGUIManager.Instance.TextDisp((int)CSVData3.Conversation.Weight0245);	


	}
	//分銅下がり切った時
	public void NeedleAnimationBackEnd()
	{
		// Called when the Back clip ends: the dish takes a new weight and weight_flg resets the
		// base text.
		WightDish.collider2D.enabled = true;
		WeightBaseObj.collider2D.enabled = true;
		weight_flg = false;
	}

	/// <summary>
	/// Shared by the three bottle taps. It hides the current bottle and plays its Back clip, so
	/// NeedleAnimeNo must still name the weight on the dish.
	/// </summary>
	void ItemWeightReturnGet()
	{
		ItemBottle[NeedleAnimeNo].collider2D.enabled = false;
		ItemBottle[NeedleAnimeNo].SetActive(false);
		WeightAnim	.Play(NeedleAnimeName[NeedleAnimeNo]+"Back");
		TextForcingClose();
	}

	void ItemTriangleTap()
	{
		AudioController.Play("アイテムゲット");
		ItemWeightReturnGet();
		// Returns the triangle weight to the inventory after the scale is cleared.
		toolT.FirstItemGet("item_weight_triangle_s");

	}
	void ItemSquareTap()
	{
		AudioController.Play("アイテムゲット");
		ItemWeightReturnGet();
		toolT.FirstItemGet("item_weight_square_s");

	}
	void ItemStarTap()
	{
		AudioController.Play("アイテムゲット");
		ItemWeightReturnGet();
		toolT.FirstItemGet("item_weight_star_s");

	}

	#region /***** ItemGet0 *****/
	/// <summary>
	/// The drawer weight is deactivated so it can't be collected twice.
	/// </summary>
	private void ItemGet0()
	{
		Item[0].gameObject.SetActive(false);
		NGUIManager.Instance.ItemGet("item_weight_triangle_s");
		NGUIManager.Instance.TextDisp((int)CSVData3.Conversation.ItemGET);
	}

	#endregion
	
	
	#region /***** ItemGet1 *****/
	private void ItemGet1()
	{
		Item[1].gameObject.SetActive(false);
		NGUIManager.Instance.ItemGet("item_weight_square_s");
		NGUIManager.Instance.TextDisp((int)CSVData3.Conversation.ItemGET);
	}

	#endregion
	
	
	#region /***** ItemGet2 *****/
	private void ItemGet2()
	{
		Item[2].gameObject.SetActive(false);
		NGUIManager.Instance.ItemGet("item_weight_star_s");
		NGUIManager.Instance.TextDisp((int)CSVData3.Conversation.ItemGET);
	}
	#endregion


	#region /***** ItemGet3 *****/
	private void ItemGet3()
	{
		
		AudioController.Play("アイテムゲット");
		
		Item[3].gameObject.SetActive(false);
		
		// The map button is switched to sprite "btn_map_01" and enabled.
		MapBtn.spriteName	= "btn_map_01";
		MapBtn	.enabled	= true;

		for(int i=0;i<toolT.UseItemBox.Length;i++){
			toolT.UseItemBox[i]	.gameObject.collider2D	.enabled  = false;
		}
		


		

		// The clear fade starts only when this text closes, in TextUnDisp.
		NGUIManager.Instance.TextDisp((int)CSVData3.Conversation.Item3GET);

	}
	#endregion

}
