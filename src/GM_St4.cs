/*
 * Runs stage 4: an intro conversation chain, a guided tutorial over the map, stage choice and Go
 * button, and a six-bar diary lock. The tutorial advances through public callbacks, from
 * MapBtnPush to TutoEnd. Each callback has its own one-shot flag, so repeat calls do nothing.
 * After the diary is collected and its lock tapped, each bar tap cycles that bar through three
 * positions. When all six match AnswerInt, BarTenkeyClear opens the diary and shows Fin, and
 * closing Fin starts the clear fade. The chopsticks and their rest can also be combined into one
 * item.
 */
using System.Collections;
using UnityEngine;
/// <summary>
/// ステージ４の管理クラス
/// 
/// </summary>
public class GM_St4 : GM_Base
{
	[SerializeField] private SpriteRenderer[]	Item;
	[SerializeField] private GameObject[]		DiaryObj;						//日記の表紙と中身
	[SerializeField] private GameObject[]		DiaryTenkeyObj;					//日記貼り付けてある鍵
	[SerializeField] private GameObject[]		BarObj;							//日記マジックでの上下ボタン
	[SerializeField] private GameObject[]		BarBtnObj;						//日記数字
	
	/// <summary>
	/// Local y for each bar state: index 0 is 0, index 1 is 1.7, index 2 is -1.7. The length of 3
	/// is where a state wraps.
	/// </summary>
	private float[]				BarBtnPos	= new float[]{0f,1.7f,-1.7f};
	
	/// <summary>
	/// Set once the bars are solved; it stops GimmicItemUnDisp from restoring the locked diary
	/// view.
	/// </summary>
	private bool				diaryclear;

	[SerializeField] private GameObject	MapBtn;
	[SerializeField] private UI2DSprite Arrow0;
	[SerializeField] private Animation	Arrow1;
	[SerializeField] private Animation	Arrow2;

	[SerializeField] private GameObject	GoBtn3;

	[SerializeField] private Animation	FenceAnime;

	[SerializeField] private GameObject	MenuBtn;
	[SerializeField] private GameObject	BtnHint;

	[SerializeField] private GameObject	UpCollider;


	/// <summary>
	/// Current state, 0 to 2, of each of the six bars.
	/// </summary>
	private int[]				SolveCnt	= new int[6];
	/// <summary>
	/// Required bar states; bar i matches when SolveCnt[i] equals AnswerInt[i].
	/// </summary>
	private int[]				AnswerInt	= new int[]	{1,1,2,1,2,2};

	/// <summary>
	/// Each of these flags lets its tutorial callback run its body only on the first call.
	/// </summary>
	private	bool	firstmapbtn;
	private	bool	mapdisp;
	private	bool	mapstagedisp;
	private	bool	gobtncollider;
	private	bool	slidemoveflg;
	private	bool	tutoendflg;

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
		//戻るボタンを無効にする。 
		toolB.RightBtn.SetActive(false); 

		stage_group.GetGimmicEvent("Fence")				.DownEvent	= FenceTap;
		stage_group.GetGimmicEvent("Door")				.DownEvent	= DoorTap;
		stage_group.GetGimmicEvent("Rock")				.DownEvent	= RockTap;

		gimmic_group.GetGimmicEvent("Item0")			.DownEvent	= ItemGet0;
		gimmic_group.GetGimmicEvent("Item1")			.DownEvent	= ItemGet1;
		gimmic_group.GetGimmicEvent("Item2")			.DownEvent	= ItemGet2;

		gimmic_item_group.GetGimmicEvent("Diary0")		.DownEvent	= DiaryChange;
		gimmic_item_group.GetGimmicEvent("Diary1")		.DownEvent	= Diary1Read;

		gimmic_item_group.GetGimmicEvent("Hashi")		.DownEvent	= HashiTap;
		gimmic_item_group.GetGimmicEvent("Hashioki")	.DownEvent	= HashiokiTap;

		gimmic_item_group.GetGimmicEvent("DiaryTenkey0").DownEvent	= DiaryTenkeyTap;
		
		gimmic_item_group.GetGimmicEvent("Bar0")		.DownEvent	= BarTap0;
		gimmic_item_group.GetGimmicEvent("Bar1")		.DownEvent	= BarTap1;
		gimmic_item_group.GetGimmicEvent("Bar2")		.DownEvent	= BarTap2;
		gimmic_item_group.GetGimmicEvent("Bar3")		.DownEvent	= BarTap3;
		gimmic_item_group.GetGimmicEvent("Bar4")		.DownEvent	= BarTap4;
		gimmic_item_group.GetGimmicEvent("Bar5")		.DownEvent	= BarTap5;
		gimmic_item_group.GetGimmicEvent("Bar4")		.DownEvent	= BarTap4;
		gimmic_item_group.GetGimmicEvent("Bar5")		.DownEvent	= BarTap5;

		//見開き戻す
		MedicineBoxUpObj[0]	.SetActive(true);

	}
	#endregion


	public override void StartFeadEnd()
	{
		//会話
		NGUIManager.Instance.TextDisp((int)CSVData3.Conversation.ST4_Start0);
	}

	//NGUIの共通処理が終わった時にステージ個別用の会話を呼び出すメソッド
	public override void TextUnDisp(int TextNo)
	{
		if(TextNo == (int)CSVData3.Conversation.ST4_Start0){
			NGUIManager.Instance.TextDisp((int)CSVData3.Conversation.ST4_Start1);
		}
		if(TextNo == (int)CSVData3.Conversation.ST4_Start1){
			NGUIManager.Instance.TextDisp((int)CSVData3.Conversation.ST4_Start2);
		}
		if(TextNo == (int)CSVData3.Conversation.ST4_Start2){
			NGUIManager.Instance.TextDisp((int)CSVData3.Conversation.ST4_Start3);
		}
		if(TextNo == (int)CSVData3.Conversation.ST4_Start3){
			NGUIManager.Instance.TextDisp((int)CSVData3.Conversation.ST4_Start4);
		}
		if(TextNo == (int)CSVData3.Conversation.ST4_Start4){
			NGUIManager.Instance.TextDisp((int)CSVData3.Conversation.ST4_Start5);
		}
		if(TextNo == (int)CSVData3.Conversation.ST4_Start5){
			// After ST4_Start5, the TutoEnd1 and TutoEnd2 lines follow, so the whole intro plays
			// in order.
			NGUIManager.Instance.TextDisp((int)CSVData3.Conversation.TutoEnd1);
		}
		if(TextNo == (int)CSVData3.Conversation.TutoEnd1){
			NGUIManager.Instance.TextDisp((int)CSVData3.Conversation.TutoEnd2);
		}

		if(TextNo == (int)CSVData3.Conversation.TutoEnd2){
			//戻るボタンのタップ範囲を無効にする。 
			toolB.RightBtn.SetActive(false); 
			// Input is narrowed to the map button: menu and hint are off, UpCollider is shown and
			// Arrow0 starts bouncing. MapBtnPush removes the arrow and UpCollider, and TutoEnd
			// restores menu and hint.
			MapBtn			.collider2D.enabled = true;
			MenuBtn			.collider2D.enabled = false;
			BtnHint			.collider2D.enabled = false;
			Arrow0			.enabled			= true;
			UpCollider		.SetActive(true);
			StartCoroutine(Arrow0Move());
		}

		//ステージをクリアした時にフェイドを演出を行う
		if(TextNo == (int)CSVData3.Conversation.Fin){
			//移動無効
			toolB.LeftBtn.collider2D	.enabled					= false;
			toolB.LeftBtn.GetComponent<UISprite>().enabled			= false;
			toolB.RightBtn.collider2D	.enabled					= false;
			toolB.RightBtn.GetComponent<UISprite>().enabled			= false;
			StartCoroutine(ClearFead());
		}
	}


	/// <summary>
	/// Slides Arrow0 from its start x to 180 over 0.3s, pauses 0.05s, slides back and pauses again.
	/// It restarts itself until firstmapbtn is set.
	/// </summary>
	IEnumerator Arrow0Move()
	{
		float start_time	= Time.timeSinceLevelLoad;
		
		// diff starts at 0, so each slide loop runs at least once. Lerp clamps t to 1, so the last
		// frame lands on the end point.
		float diff			= Time.timeSinceLevelLoad - start_time;
		float interval		= 0.3f;
		Vector3 pos			= Arrow0.transform.localPosition;
		float targetpos		= 180f;
		while (diff <= interval)
		{
			diff			= Time.timeSinceLevelLoad - start_time;
			float move		= Mathf.Lerp(pos.x , targetpos , diff/interval);
			Arrow0.transform.localPosition	= new Vector3(move , pos.y,pos.z);
			yield return null;
		}
		yield return new WaitForSeconds(.05f);
		start_time	= Time.timeSinceLevelLoad;
		
		diff		= Time.timeSinceLevelLoad - start_time;
		while (diff <= interval)
		{
			diff	= Time.timeSinceLevelLoad - start_time;
			float move		= Mathf.Lerp(targetpos,pos.x , diff/interval);
			Arrow0.transform.localPosition	= new Vector3(move , pos.y,pos.z);
			yield return null;
		}
		yield return new WaitForSeconds(.05f);
		// The flag is checked only after a full cycle, so a cycle already running finishes before
		// the loop stops.
		if(firstmapbtn == false){
			StartCoroutine(Arrow0Move());
		}
	}


	public void MapBtnPush()
	{
		if(firstmapbtn==false){				
			firstmapbtn = true;
			Arrow0					.gameObject.SetActive(false);
			UpCollider				.SetActive(false);
		}
	}
	
	public void MapDispEnd()
	{
		if(mapdisp==false){				
			mapdisp = true;
			// After the map is first shown, the map button is locked and Arrow1 points at the next
			// step.
			MapBtn							.collider2D.enabled = false;
			Arrow1			.Play();
			Arrow1			.gameObject.SetActive(true);
		}
	}

	//ファイル選択開く。
	public void MapStageChoice()
	{
		if(mapstagedisp==false){
			mapstagedisp = true;
			Arrow1			.Stop();
			Arrow1			.gameObject.SetActive(false);			
		}
	}
	
	//決定ボタン表示終了
	public void FillEnd()
	{
		if(gobtncollider==false){
			gobtncollider = true;
			// GoBtn3 stays untappable until SlideMoveEnd turns it back on.
			GoBtn3.collider2D.enabled = false;
		}		
	}

	//Go押して前に行くアニメーション終了
	public void SlideMoveEnd()
	{
		if(slidemoveflg == false){
			slidemoveflg = true;
			// The Go button reopens, and Arrow2 guides the last step until TutoEnd hides it.
			GoBtn3.collider2D.enabled = true;
			info.LineCloseBtnColliderFalse();
			Arrow2			.Play();
			Arrow2			.gameObject.SetActive(true);
		}
	}
		
	public void TutoEnd()
	{
		if(tutoendflg == false){
			tutoendflg = true;
			MenuBtn			.collider2D.enabled = true;
			BtnHint			.collider2D.enabled = true;
			Arrow2			.Stop();
			Arrow2			.gameObject.SetActive(false);
		}
	}

	#region /***** 柵クリック *****/
	public void FenceTap()
	{
		//クリックした内容。
		FenceAnime.collider2D.enabled = false;
		// The collider goes off before the animation plays, so the fence can be triggered only
		// once.
		FenceAnime.Play();
		NGUIManager.Instance.TextDisp((int)CSVData3.Conversation.ST2_Stage1GiftBoxTap);
	}
	#endregion

	#region /***** ドアクリック *****/
	private void DoorTap()
	{
		//クリックした内容。
		AudioController.Play("ドア開かない");
		NGUIManager.Instance.TextDisp((int)CSVData3.Conversation.Door);
	}
	#endregion


	#region /***** 岩クリック *****/
	private void RockTap()
	{
		//クリックした内容。
		NGUIManager.Instance.TextDisp((int)CSVData3.Conversation.Pise0044);
	}
	#endregion

	#region /***** 日記クリック *****/
	private void Diary1Read()
	{
		//クリックした内容。
		AudioController.Play("ページめくり");
		DiaryObj[1].collider2D.enabled = false;
	}
	#endregion

	#region /***** 日記クリック *****/
	private void DiaryChange()
	{
		//クリックした内容。
		AudioController.Play("ページめくり");
		DiaryObj[0].SetActive(false);
		DiaryObj[1].SetActive(true);
	}
	#endregion


	/// <summary>
	/// Opens the diary after the bars are solved. It locks map closing, the map button and the item
	/// slots, waits 0.5s, swaps the lock for the cover, waits again, turns to the page, enables
	/// both diary taps and shows Fin. The item slots are not re-enabled here.
	/// </summary>
	IEnumerator BarTenkeyClear()
	{
		//地図閉じれないようにする

		toolB.UpCloseBtn		.SetActive(false);
		MapBtn					.collider2D.enabled = false;

		for(int i=0;i<toolT.UseItemBox.Length;i++){
			toolT.UseItemBox[i].gameObject.collider2D.enabled = false;
		}

		yield return new WaitForSeconds(.5f);

		DiaryTenkeyObj[1]		.SetActive(false);
		DiaryObj[0]				.SetActive(true);

		yield return new WaitForSeconds(.5f);
		DiaryObj[0]				.SetActive(false);
		DiaryObj[1]				.SetActive(true);

		DiaryObj[0].collider2D	.enabled = true;
		DiaryObj[1].collider2D	.enabled = true;

		AudioController.Play("正解");

		NGUIManager.Instance.TextDisp((int)CSVData3.Conversation.Fin);

	}





	//答え
	void BarTap(int No)
	{
		AudioController.Play("テンキー");

		// The bar state cycles 0, 1, 2, 0, and the bar's y follows BarBtnPos; for example, state 2
		// places it at -1.7.
		SolveCnt[No]++;
		if(SolveCnt[No] == BarBtnPos.Length ){
			SolveCnt[No] = 0;
		}
		


		
		Vector3	Vpos			= BarBtnObj[No].transform.localPosition;
		Vpos.y					= BarBtnPos[SolveCnt[No]];
		BarBtnObj[No]	.transform.localPosition	= Vpos;

		
		// The whole code is checked on every tap. All bars start at 0, so AnswerInt {1,1,2,1,2,2}
		// needs at least 1+1+2+1+2+2 = 9 taps.
		int clearnum=0;
		for(int i=0 ; i<AnswerInt.Length ; i++){
			if(SolveCnt[i] == AnswerInt[i] ){
				clearnum++;
			}
		}
		
		//全部あってたら
		if(clearnum == AnswerInt.Length ){
			// All bar colliders go off so the solved code can't be changed.
			for(int i=0 ; i<BarObj.Length ; i++){
				BarObj[i].collider2D.enabled = false;
			}
			AudioController.Play("正解");
			diaryclear = true;
			TextForcingClose();
			StartCoroutine(BarTenkeyClear());
		}
	}




	#region /***** BarBtn押しました *****/

	//BarBtntap
	void BarTap0()
	{
		BarTap(0);
	}
	void BarTap1()
	{
		BarTap(1);
	}
	void BarTap2()
	{
		BarTap(2);
	}
	void BarTap3()
	{
		BarTap(3);
	}
	void BarTap4()
	{
		BarTap(4);
	}
	void BarTap5()
	{
		BarTap(5);
	}
	#endregion

	public override void GimmicItemUnDisp(string Name)
	{
		
		// Closing the diary view before solving resets it to the lock's first state, so reopening
		// starts from DiaryTenkeyObj[0].
		if(Name == "item_diary_s" && diaryclear == false)
		{
			DiaryTenkeyObj[0].SetActive(true);
			DiaryTenkeyObj[1].SetActive(false);
		}
	}


	void DiaryTenkeyTap()
	{
		// Tapping the lock swaps to the bar view.
		DiaryTenkeyObj[0].SetActive(false);
		DiaryTenkeyObj[1].SetActive(true);
		
		NGUIManager.Instance.TextDisp((int)CSVData3.Conversation.ST4_0058);
	}


	#region /***** ShelfSliderTap.cs *****/
	public override void ShelfSliderTap()
	{
		base.ShelfSliderTap();
		// Sliding "R" disables Item[1] at once, and it reopens only when an "L" slide finishes.
		// Item[1] is therefore tappable only while the shelf rests left.
		if(ShelfSliderVectol	== "R"){
			Item[1]				.collider2D.enabled = false;
		}
	}
	#endregion

	#region /***** ShelfSliderMoveEnd.cs *****/
	public override void ShelfSliderMoveEnd()
	{
		if(ShelfSliderVectol	== "L"){
			Item[1]				.collider2D.enabled = true;
		}
	}
	#endregion

	//箸の納める～
	void HashiDokking()
	{
		// Both pieces are removed and replaced by the single combined item.
		NGUIManager.Instance.ItemDelete("item_hashioki_s");
		NGUIManager.Instance.ItemDelete("item_hashi_s");

		NGUIManager.Instance.ItemGet("item_hashi2_s");
	}

	//箸置きを選んで箸をタップした時
	void HashiTap()
	{
		// Combining works from either side: this checks only that the rest is the selected item,
		// and HashiokiTap checks for the chopsticks.
		bool	flg = false;
		for(int i=0;i<toolT.ItemBox.Length;i++){//ループ開始
			if(toolT.ItemPushFlg[i]){
				if(toolT.SpriteName[i] == "item_hashioki_s"){
					flg = true;
				}
			}
		}

		if(flg){
			HashiDokking();
		}
	}
	//箸を選んで箸置きをタップした時
	void HashiokiTap()
	{
		bool	flg = false;
		for(int i=0;i<toolT.ItemBox.Length;i++){//ループ開始
			if(toolT.ItemPushFlg[i]){
				if(toolT.SpriteName[i] == "item_hashi_s"){
					flg = true;
				}
			}
		}
		
		if(flg){
			HashiDokking();
		}
	}

	void ItemGet0()
	{
		Item[0].gameObject.SetActive(false);
		
		
		// The diary goes into the inventory through DiaryGet instead of ItemGet.
		toolT.DiaryGet("item_diary_s",true);
		NGUIManager.Instance.TextDisp((int)CSVData3.Conversation.ST4_0057);
	}
	void ItemGet1()
	{
		Item[1].gameObject.SetActive(false);
		// Like Item[1], the rest pickup below only adds its item and shows a line; combining
		// happens later through HashiTap or HashiokiTap.
		NGUIManager.Instance.ItemGet("item_hashi_s");
		NGUIManager.Instance.TextDisp((int)CSVData3.Conversation.ST4_0056);
	}
	void ItemGet2()
	{
		Item[2].gameObject.SetActive(false);
		NGUIManager.Instance.ItemGet("item_hashioki_s");
		NGUIManager.Instance.TextDisp((int)CSVData3.Conversation.ST4_0059);
	}
}
