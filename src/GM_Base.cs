/*
 * Runs a single stage scene. Awake looks up the shared UI and group objects by tag and the stage's
 * close-up objects by name, and Start hides the alternate views and assigns tap handlers on the
 * stage and gimmick groups to this class's virtual methods. Start then fades in from black, and
 * only at the end of that fade is input handed over through InputObj.InitEnd and the StartFeadEnd
 * hook. The handlers swap which object in a pair is active, animate the shelf slider or manhole
 * cover, and play sounds; many are empty hooks for stage subclasses to override. Clearing runs as
 * ClearFead, then ClearBtnPush starting ClearAnime, while AllClearFead fades to black and loads
 * the Result scene.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// ここに大半の処理を記述したけど
/// 他シーンや、他ステージからコピペで
/// 使い回したとき各ステージ共通でも
/// いじらなくていいようにするために
/// なるべく演出系はここに集約している
/// </summary>
public class GM_Base : Singleton<GM_Base> {

	/// <summary>
	/// ステージとして存在するオブジェクトのグループ
	/// </summary>
	public StageGroup  stage_group;
	/// <summary>
	/// ギミックとして存在するオブジェクトのグループ
	/// </summary>
	public GimmicGroup gimmic_group;
	/// <summary>
	/// ギミックアイテムとして存在するオブジェクトのグループ
	/// </summary>
	public GimmicItemGroup gimmic_item_group;
	/// <summary>
	/// 上段Toolbarの情報をいろんなとこから参照する
	/// </summary>
	public NGUI_Toolbar_T toolT;
	/// <summary>
	/// 下段Toolbarの情報をいろんなとこから参照する
	/// </summary>
	public NGUI_Toolbar_B toolB;
	/// <summary>
	/// 右上のInfoを制御するクラス
	/// </summary>
	public NGUI_Info info;

	/// <summary>
	/// ゲーム開始時にタップ出来ないように全面に貼るCollider
	/// </summary>
	public GameObject  FeadCollider;
	/// <summary>
	/// 黒い画像を薄くしたり、アウトしたりするための黒塗り板
	/// </summary>
	public UISprite FeadBG;

	/// <summary>
	/// 全体のタップ処理を管理するクラス
	/// </summary>
	InputEventTrigger InputObj;
	/// <summary>
	/// Awake looks this up by tag and hides it, and ClearFead shows it again. ClearBtnPush turns
	/// off its collider so that a second press cannot start ClearAnime again.
	/// </summary>
	public Animation ClearBtn;

	/// <summary>
	/// Awake fills these arrays by name plus index, and DrawerObj's length sets that loop's count.
	/// Arrays read at indices below MedicineBoxUpObj.Length need at least that many slots, and
	/// DrawerUpObj needs at least as many as DrawerObj.
	/// </summary>
	public GameObject[] DrawerObj   = new GameObject[4];
	public GameObject[] DrawerUpObj = new GameObject[4];
	public GameObject[] MedicineBoxUpObj = new GameObject[2];
	public GameObject[] ToolBoxUpObj  = new GameObject[2];
	public GameObject[] DeskUpObj     = new GameObject[3];
	public GameObject[] DeskUpColliderObj = new GameObject[2];
	public GameObject[] CurtainObj = new GameObject[2];
	public GameObject ShelfSlider;
		/// <summary>
		/// "R" sends the slider to x = 1.3 and any other value sends it to -1.3. ShelfSliderMove
		/// flips this before animating, so successive taps alternate direction.
		/// </summary>
		public string ShelfSliderVectol = "R";
	public SpriteRenderer[] CabinetUpObj     = new SpriteRenderer[2];
	public GameObject[] SwichBoardObj   = new GameObject[2];
	public GameObject[] BoardUpObj      = new GameObject[2];
	public GameObject[] TramUpObj = new GameObject[2];
	public SpriteRenderer ManholeCoverObj;


	/// <summary>
	/// Holds the last name passed to GimmicDisp and stays empty until the first call;
	/// GimmicItemName does the same for GimmicItemDisp.
	/// </summary>
	public string GimmicName = string.Empty;
	public string GimmicItemName = string.Empty;

	/// <summary>
	/// Every tag and name looked up here has to exist in the scene, because each result is
	/// dereferenced at once with GetComponent or SetActive.
	/// </summary>
	public virtual void Awake(){

		stage_group      = GameObject.FindGameObjectWithTag("StageGroup").     GetComponent<StageGroup>     ();
		gimmic_group     = GameObject.FindGameObjectWithTag("GimmicGroup").    GetComponent<GimmicGroup>    ();
		gimmic_item_group= GameObject.FindGameObjectWithTag("GimmicItemGroup").GetComponent<GimmicItemGroup>();

		toolT         = GameObject.FindGameObjectWithTag("Toolbar_T").       GetComponent<NGUI_Toolbar_T>(); 
		toolB         = GameObject.FindGameObjectWithTag("Toolbar_B").       GetComponent<NGUI_Toolbar_B>();
		info          = GameObject.FindGameObjectWithTag("Info").            GetComponent<NGUI_Info>();
		FeadCollider = GameObject.FindGameObjectWithTag("FeadCollider");
		FeadBG       = GameObject.FindGameObjectWithTag("FeadBG").          GetComponent<UISprite>();

		InputObj      = GameObject.FindGameObjectWithTag("Input").GetComponent<InputEventTrigger>();

		// For example, at i = 2 this finds Drawer2, DrawerUp2 and DeskUp2, but not MedicineBoxUp2,
		// because 2 is not below MedicineBoxUpObj.Length.
		for(int i=0;i<DrawerObj.Length;i++){
			DrawerObj[i]   = GameObject.Find("Drawer"  +i.ToString());
			DrawerUpObj[i] = GameObject.Find("DrawerUp"+i.ToString());
			// Drawer close-ups start hidden, so every drawer begins closed and DrawerTap is what
			// opens it.
			DrawerUpObj[i].SetActive(false);
			if(i<DeskUpObj.Length){
				DeskUpObj[i]  = GameObject.Find("DeskUp" + i.ToString());
			}

			if(i<MedicineBoxUpObj.Length){
				MedicineBoxUpObj[i]= GameObject.Find("MedicineBoxUp"+i.ToString());
				ToolBoxUpObj[i]    = GameObject.Find("ToolBoxUp"   +i.ToString());
				DeskUpColliderObj[i] = GameObject.Find("DeskUpCollider"+i.ToString());
				// Cabinet close-ups are kept as SpriteRenderers because CabinetUpTap0 and
				// CabinetUpTap1 switch renderer.enabled rather than deactivating the objects.
				CabinetUpObj[i]      = GameObject.Find("CabinetUp"+i.ToString()).GetComponent<SpriteRenderer>();
				TramUpObj[i]      = GameObject.Find("TramUp"+i.ToString());
				CurtainObj[i]     = GameObject.Find("Curtain"+i.ToString());
				SwichBoardObj[i]  = GameObject.Find("SwichBoard"+i.ToString());
				BoardUpObj[i]     = GameObject.Find("BoardUp"+i.ToString());

			}
		}
		ShelfSlider = GameObject.Find("ShelfSlider");
		// The manhole cover is kept as a SpriteRenderer so that ManholeCoverMove can fade its
		// color alpha.
		ManholeCoverObj = GameObject.Find("ManholeCover").GetComponent<SpriteRenderer>();

		ClearBtn = GameObject.FindGameObjectWithTag("ClearBtn").GetComponent<Animation>();
		ClearBtn.gameObject.SetActive(false);
	}

	/// <summary>
	/// Start runs after Awake has filled the arrays. Banners are shown only when an AdManager
	/// instance exists.
	/// </summary>
	public virtual void Start(){
		AudioController.Play("BGM");

		if(Singleton<AdManager>.Instance!=null){
			Singleton<AdManager>.Instance.BannerShow("下段バナー");
			Singleton<AdManager>.Instance.BannerShow("上段バナー");

		}
	
		// Both medicine box views start hidden. For the other pairs index 0 is the starting view
		// and the later indices are hidden until a Tap handler below swaps them.
		MedicineBoxUpObj[0].SetActive(false);
		MedicineBoxUpObj[1].SetActive(false);
		ToolBoxUpObj[1].SetActive(false);
		DeskUpObj[1].SetActive(false);
		DeskUpObj[2].SetActive(false);
		TramUpObj[1].SetActive(false);
		CurtainObj[1].SetActive(false);
		SwichBoardObj[1].SetActive(false);
		BoardUpObj[1].SetActive(false);
		

		// Each assignment replaces whatever DownEvent the named object held, rather than adding to
		// it. Stage-level objects come from stage_group, and close-up objects come from
		// gimmic_group below.
		stage_group.GetGimmicEvent("Shelf0").DownEvent = this.ShelfTap0;
		stage_group.GetGimmicEvent("Shelf1").DownEvent = this.ShelfTap1;
		stage_group.GetGimmicEvent("Shelf2").DownEvent = this.ShelfTap2;
		stage_group.GetGimmicEvent("Shelf3").DownEvent = this.ShelfTap3;
		stage_group.GetGimmicEvent("Shelf4").DownEvent = this.ShelfTap4;
		stage_group.GetGimmicEvent("Ivy").    DownEvent = this.IvyTap;
		stage_group.GetGimmicEvent("Cart").   DownEvent = this.CartTap;
		stage_group.GetGimmicEvent("Bed").    DownEvent = this.BedTap;
		stage_group.GetGimmicEvent("CardBox").DownEvent = this.CardBoxTap;
		stage_group.GetGimmicEvent("ToolBox"). DownEvent= this.ToolBoxTap;
		stage_group.GetGimmicEvent("Desk").    DownEvent= this.DeskTap;
		stage_group.GetGimmicEvent("Curtain0").DownEvent= this.CurtainTap0;
		stage_group.GetGimmicEvent("Curtain1").DownEvent= this.CurtainTap1;
		stage_group.GetGimmicEvent("Tv").DownEvent= this.TvTap;
		stage_group.GetGimmicEvent("Cabinet").DownEvent= this.CabinetTap;
		stage_group.GetGimmicEvent("Gareki").DownEvent= this.GarekiTap;
		stage_group.GetGimmicEvent("Water").DownEvent= this.WaterTap;
		stage_group.GetGimmicEvent("Boat").DownEvent= this.BoatTap;
		stage_group.GetGimmicEvent("LibShelf0").DownEvent =this.LibShelfTap0;
		stage_group.GetGimmicEvent("LibShelf1").DownEvent   =this.LibShelfTap1;
		stage_group.GetGimmicEvent("SokoShelf").DownEvent =this.SokoShelfTap;

		stage_group.GetGimmicEvent("SwichBoard0").DownEvent =this.SwichBoardTap0;
		stage_group.GetGimmicEvent("SwichBoard1").DownEvent =this.SwichBoardTap1;
		stage_group.GetGimmicEvent("Ragio").DownEvent =this.RagioTap;
		stage_group.GetGimmicEvent("Manhole").DownEvent =this.ManholeTap;
		stage_group.GetGimmicEvent("Tram").DownEvent =this.TramTap;

		gimmic_group.GetGimmicEvent("Drawer0").     DownEvent= this.DrawerTap0;
		gimmic_group.GetGimmicEvent("Drawer1").     DownEvent= this.DrawerTap1;
		gimmic_group.GetGimmicEvent("Drawer2").     DownEvent= this.DrawerTap2;
		gimmic_group.GetGimmicEvent("Drawer3").     DownEvent= this.DrawerTap3;
		gimmic_group.GetGimmicEvent("DrawerUp0").   DownEvent= this.DrawerUpTap0;
		gimmic_group.GetGimmicEvent("DrawerUp1").   DownEvent= this.DrawerUpTap1;
		gimmic_group.GetGimmicEvent("DrawerUp2").   DownEvent= this.DrawerUpTap2;
		gimmic_group.GetGimmicEvent("DrawerUp3").   DownEvent= this.DrawerUpTap3;
		gimmic_group.GetGimmicEvent("MedicineBoxUp0").DownEvent = this.MedicineBoxUpTap0;
		gimmic_group.GetGimmicEvent("MedicineBoxUp1").DownEvent = this.MedicineBoxUpTap1;
		gimmic_group.GetGimmicEvent("ToolBoxUp0").     DownEvent= this.ToolBoxUpTap0;
		gimmic_group.GetGimmicEvent("ToolBoxUp1").     DownEvent= this.ToolBoxUpTap1;
		// DeskUp0 gets no handler of its own; taps on it arrive through DeskUpCollider0 and
		// DeskUpCollider1.
		gimmic_group.GetGimmicEvent("DeskUp1").         DownEvent= this.DeskUpTap1;
		gimmic_group.GetGimmicEvent("DeskUp2").        DownEvent= this.DeskUpTap2;
		gimmic_group.GetGimmicEvent("DeskUpCollider0"). DownEvent= this.DeskUpColliderTap0;
		gimmic_group.GetGimmicEvent("DeskUpCollider1"). DownEvent= this.DeskUpColliderTap1;
			gimmic_group.GetGimmicEvent("Megane"). DownEvent= this.MeganeUp;
		gimmic_group.GetGimmicEvent("ShelfSlider"). DownEvent= this.ShelfSliderTap;
		gimmic_group.GetGimmicEvent("BoardUp0"). DownEvent= this.BoardUp0Tap;
		gimmic_group.GetGimmicEvent("CabinetUp0"). DownEvent= this.CabinetUpTap0;
		gimmic_group.GetGimmicEvent("CabinetUp1"). DownEvent= this.CabinetUpTap1;
		gimmic_group.GetGimmicEvent("ManholeCover"). DownEvent= this.ManholeCoverTap;
		gimmic_group.GetGimmicEvent("TramUp0"). DownEvent= this.TramUpTap0;
		gimmic_group.GetGimmicEvent("TramUp1"). DownEvent= this.TramUpTap1;
		gimmic_group.GetGimmicEvent("DisplayOn"). DownEvent= this.RadioUpTap;
		


		// Started last so that the fade only begins once every handler has been assigned.
		StartCoroutine(FeadOut());

	}

	/// <summary>
	/// Called once, at the end of FeadOut after input has been enabled; it is empty here.
	/// </summary>
	public virtual void StartFeadEnd(){
		
	}
	public virtual void TextUnDisp(int OldTextNo){
		

	}

	/// <summary>
	/// Empty tap hooks for the stage objects; a subclass overrides the ones its stage uses.
	/// </summary>
	public virtual void ShelfTap0(){
		
	}
	public virtual void ShelfTap1(){
		
	}
	public virtual void ShelfTap2(){
		
	}
	public virtual void ShelfTap3(){
		
	}
	public virtual void ShelfTap4(){
		
	}
	public virtual void IvyTap(){
		
	}
	public virtual void CartTap(){
		
	}
	public virtual void BedTap(){
		
	}
	public virtual void CardBoxTap(){
		
	}
	public virtual void ToolBoxTap(){
		
	}
	public virtual void DeskTap(){
		
	}
	/// <summary>
	/// The curtain pair toggles: each handler hides the tapped view and shows the other one, so
	/// repeated taps alternate.
	/// </summary>
	public virtual void CurtainTap0(){
		CurtainObj[0].SetActive(false);
		CurtainObj[1].SetActive(true);
	}
	public virtual void CurtainTap1(){
		CurtainObj[0].SetActive(true);
		CurtainObj[1].SetActive(false);
	}
	public virtual void TvTap(){
		
	}
	public virtual void CabinetTap(){
		
	}
	public virtual void GarekiTap(){
		
	}
	public virtual void WaterTap(){
		
	}
	public virtual void BoatTap(){
		
	}
	public virtual void LibShelfTap0(){
		
	}
	public virtual void LibShelfTap1(){
		
	}
	public virtual void SokoShelfTap(){
	
	}
	public virtual void SwichBoardTap0(){
		
	}
	public virtual void SwichBoardTap1(){
		
	}
	public virtual void RagioTap(){
		
	}
	public virtual void ManholeTap(){
		
	}
	public virtual void TramTap(){
		
	}

	/// <summary>
	/// Turning off the drawer's collider stops it being tapped again while its close-up is open.
	/// DrawerUpTap turns the collider back on and closes the drawer again. No is not checked and
	/// must be a valid index, and the wrappers pass 0 to 3.
	/// </summary>
	public virtual void DrawerTap(int No){
		AudioController.Play("引き出し");
		DrawerObj[No].collider2D.enabled = false;
		DrawerUpObj[No].SetActive(true);
	}
	public virtual void DrawerTap0(){
		DrawerTap(0);
	}
	public virtual void DrawerTap1(){
		DrawerTap(1);
	}
	public virtual void DrawerTap2(){
		DrawerTap(2);
	}
	public virtual void DrawerTap3(){
		DrawerTap(3);
	}
	public virtual void DrawerUpTap(int No){
		AudioController.Play("引き出し");
		DrawerObj[No].collider2D.enabled = true;
		DrawerUpObj[No].SetActive(false);
	}
	public virtual void DrawerUpTap0(){
		DrawerUpTap(0);
	}
	public virtual void DrawerUpTap1(){
		DrawerUpTap(1);
	}
	public virtual void DrawerUpTap2(){
		DrawerUpTap(2);
	}
	public virtual void DrawerUpTap3(){
		DrawerUpTap(3);
	}
	/// <summary>
	/// The medicine box and toolbox handlers swap between view 0 and view 1, playing the same sound
	/// in each direction.
	/// </summary>
	public virtual void MedicineBoxUpTap0(){
		AudioController.Play("正解");
		MedicineBoxUpObj[0].SetActive(false);
		MedicineBoxUpObj[1].SetActive(true);
	}
	public virtual void MedicineBoxUpTap1(){
		AudioController.Play("正解");
		MedicineBoxUpObj[0].SetActive(true);
		MedicineBoxUpObj[1].SetActive(false);
	}
	public virtual void ToolBoxUpTap0(){
		AudioController.Play("正解");
		ToolBoxUpObj[0].SetActive(false);
		ToolBoxUpObj[1].SetActive(true);
	}
	public virtual void ToolBoxUpTap1(){
		AudioController.Play("正解");
		ToolBoxUpObj[0].SetActive(true);
		ToolBoxUpObj[1].SetActive(false);
	}
	/// <summary>
	/// Resets the desk close-up to view 0 and re-shows both tap areas. Tapping DeskUp1 or DeskUp2
	/// leads here.
	/// </summary>
	public virtual void DeskUpTap(){
		AudioController.Play("スライド");
		DeskUpObj[0].SetActive(true);
		DeskUpObj[1].SetActive(false);
		DeskUpObj[2].SetActive(false);
		DeskUpColliderObj[0].SetActive(true);
		DeskUpColliderObj[1].SetActive(true);
	}
	public virtual void DeskUpTap1(){
		DeskUpTap();
	}
	public virtual void DeskUpTap2(){
		DeskUpTap();
	}
	/// <summary>
	/// Opens view 1 and hides tap area 0, so the next tap has to land on the DeskUp1 view, which
	/// goes back through DeskUpTap. DeskUpColliderTap1 does the same for view 2 and tap area 1.
	/// </summary>
	public virtual void DeskUpColliderTap0(){
		AudioController.Play("スライド");
		DeskUpObj[0].SetActive(false);
		DeskUpObj[1].SetActive(true);
		DeskUpObj[2].SetActive(false);
		DeskUpColliderObj[0].SetActive(false);
	}
	public virtual void DeskUpColliderTap1(){
		AudioController.Play("スライド");
		DeskUpObj[0].SetActive(false);
		DeskUpObj[1].SetActive(false);
		DeskUpObj[2].SetActive(true);
		DeskUpColliderObj[1].SetActive(false);
	}
	public virtual void MeganeUp(){
		Singleton<NGUIManager>.Instance.TextDisp(233);
	}
	public virtual void ShelfSliderTap(){
		StartCoroutine(ShelfSliderMove(ShelfSliderVectol));
	}
	/// <summary>
	/// The collider is turned off during the move so that taps cannot start overlapping coroutines.
	/// The slider eases from its current x to the target over 0.5 s of scaled level time. For
	/// example, starting from -1.3 toward "R", at 0.25 s it is at -1.3 + 2.6 × 0.5 = 0. Lerp clamps
	/// t, so the last pass, once diff exceeds 0.5, lands exactly on the target.
	/// </summary>
	public virtual IEnumerator ShelfSliderMove(string vectol){
		AudioController.Play("スライド");
		ShelfSlider.collider2D.enabled = false;
		float starttime = Time.timeSinceLevelLoad;
		float diff      = Time.timeSinceLevelLoad-starttime;
		float interval  = 0.5f;
		Vector3 pos     = ShelfSlider.transform.localPosition;
		float targetpos = vectol=="R"?1.3f:-1.3f;
		ShelfSliderVectol = vectol =="R"?"L":"R";
		while(diff<=interval){
			diff = Time.timeSinceLevelLoad-starttime;
			float move = Mathf.Lerp(pos.x,targetpos, diff/interval);
			ShelfSlider.transform.localPosition = new Vector3(move,pos.y,pos.z);
			yield return null;
		}
		ShelfSlider.collider2D.enabled = true;
		ShelfSliderMoveEnd();
	}
	/// <summary>
	/// Hook run after the slider stops and its collider is back on; it is empty here.
	/// </summary>
	public virtual void ShelfSliderMoveEnd(){
		
	}
	/// <summary>
	/// Cases: if neither view is shown, view 0 opens (CabinetUpTap1 opens view 1 instead). If
	/// exactly one is shown, it closes. If both are shown, nothing changes but the sound still
	/// plays.
	/// </summary>
	public virtual void CabinetUpTap0(){
		AudioController.Play("スライド");
		bool[] active = new bool[2];
		active[0] = (CabinetUpObj[0]).enabled;
		active[1] = (CabinetUpObj[1]).enabled;
		if(!active[0]&&!active[1]){
			CabinetUpObj[0].enabled = true;
			return;
		}
		if(active[0]&&!active[1]){
			CabinetUpObj[0].enabled = false;
			return;
		}
		if(!active[0]&&active[1]){
			CabinetUpObj[1].enabled = false;
			return;
		}
	}
	public virtual void CabinetUpTap1(){
		AudioController.Play("スライド");
		bool[] active = new bool[2];
		active[0] = (CabinetUpObj[0]).enabled;
		active[1] = (CabinetUpObj[1]).enabled;
		if(!active[0]&&!active[1]){
			CabinetUpObj[1].enabled = true;
			return;
		}
		if(active[0]&&!active[1]){
			CabinetUpObj[0].enabled = false;
			return;
		}
		if(!active[0]&&active[1]){
			CabinetUpObj[1].enabled = false;
			return;
		}
	}
	/// <summary>
	/// Switches both the board and the switch board to view 1 together.
	/// </summary>
	public virtual void BoardUp0Tap(){
		BoardUpObj[0].SetActive(false);
		BoardUpObj[1].SetActive(true);
		SwichBoardObj[0].SetActive(false);
		SwichBoardObj[1].SetActive(true);
		
	}
	public virtual void ManholeCoverTap(){
		StartCoroutine(ManholeCoverMove());
	}
	/// <summary>
	/// The cover moves from x = 0 to x = 2 while its alpha falls from 1 to 0 over 1 s. At 0.5 s,
	/// for example, it is at x = 1 with alpha 0.5. Its collider stays off afterwards, so this runs
	/// once per scene.
	/// </summary>
	public virtual IEnumerator ManholeCoverMove(){
		ManholeCoverObj.collider2D.enabled = false;
		float starttime = Time.timeSinceLevelLoad;
		float diff      = Time.timeSinceLevelLoad-starttime;
		float interval  = 1.0f;
		Vector3 pos     = ManholeCoverObj.transform.localPosition;
		pos.x = 2;
		while(diff<=interval){
			diff = Time.timeSinceLevelLoad-starttime;
			float move  = Mathf.Lerp(0, 2.0f, diff/interval);
			float alpha = Mathf.Lerp(1.0f,0.0f,diff/interval);
			ManholeCoverObj.transform.localPosition = new Vector3(move,pos.y,pos.z);
			ManholeCoverObj.color = new Color(1,1,1,alpha);
			yield return null;
		}
	}
	/// <summary>
	/// The tram close-up pair toggles the same way as the curtains.
	/// </summary>
	public virtual void TramUpTap0(){
		TramUpObj[0].SetActive(false);
		TramUpObj[1].SetActive(true);
	}
	public virtual void TramUpTap1(){
		TramUpObj[0].SetActive(true);
		TramUpObj[1].SetActive(false);
	}
	public virtual void RadioUpTap(){
		
	}
	public void ClearBtnPush(){
		ClearBtn.gameObject.collider2D.enabled = false;
		StartCoroutine(ClearAnime());
	}
	/// <summary>
	/// The full-screen collider blocks taps while the overlay goes from transparent to opaque over
	/// 1 s, after which the Result scene loads.
	/// </summary>
	public virtual IEnumerator AllClearFead(){
		FeadCollider.SetActive(true);
		NGUIExtention.SetActive(FeadBG,true);
		float starttime = Time.timeSinceLevelLoad;
		float diff      = Time.timeSinceLevelLoad-starttime;
		float interval  = 1.0f;
		while(diff<=interval){
			diff = Time.timeSinceLevelLoad-starttime;
			float alpha = Mathf.Lerp(0, 1.0f, diff/interval);
			NGUIExtention.SetColor(FeadBG,alpha);
			yield return null;
		}
		Application.LoadLevel("Result");
	}
	/// <summary>
	/// Dims only to alpha 0.7 so that the stage stays visible. It then shows and plays the clear
	/// button and switches the BGM to the clear sound. The overlay and collider stay up until
	/// ClearAnime removes them.
	/// </summary>
	public virtual IEnumerator ClearFead(){
		FeadCollider.SetActive(true);
		NGUIExtention.SetActive(FeadBG,true);
		float starttime = Time.timeSinceLevelLoad;
		float diff      = Time.timeSinceLevelLoad-starttime;
		float interval  = 1.0f;
		while(diff<=interval){
			diff = Time.timeSinceLevelLoad-starttime;
			float alpha = Mathf.Lerp(0, 0.7f, diff/interval);
			NGUIExtention.SetColor(FeadBG,alpha);
			yield return null;
		}
		ClearBtn.gameObject.SetActive(true);
		ClearBtn.Play();
		AudioController.Stop("BGM");
		AudioController.Play("クリア");
	}
	/// <summary>
	/// Saves before the delays, so progress is kept even if the ad step fails. The rectangle ad is
	/// skipped only when the "adenable" pref is set to something other than "adon"; a missing key
	/// counts as on. As in Start, the ad is skipped without an AdManager. Afterwards the fade and
	/// collider are removed so play can go on.
	/// </summary>
	public virtual IEnumerator ClearAnime(){
		Debug.Log("あとで乱数");
		GameObject.Find("SavetoSaver").SendMessage("StageSave");
		yield return new WaitForSeconds(0.3f);
		if(PlayerPrefs.GetString("adenable","adon")=="adon" && Singleton<AdManager>.Instance!=null){
			Singleton<AdManager>.Instance.RectangleShow("クリア");
		}
		// Together with the earlier wait, this makes 0.5 s between the save and the rectangle
		// display.
		yield return new WaitForSeconds(0.2f);
		Singleton<NGUIManager>.Instance.RectangleDisp();
		ClearBtn.Stop();
		ClearBtn.gameObject.SetActive(false);
		FeadCollider.SetActive(false);
		NGUIExtention.SetActive(FeadBG,false);
		AudioController.Stop("クリア");
	}
	/// <summary>
	/// Stores the name for later reads. The item hooks below it are empty here.
	/// </summary>
	public virtual void GimmicDisp(string Name){
		GimmicName = Name;
	}
	public virtual void GimmicItemDisp(string Name){
		GimmicItemName = Name;
	}
	public virtual void GimmicItemUnDisp(string Name){
		
	}
	public virtual void GimmicItemUse(string ItemBoxName){
	}
	public virtual void GimmicItemUnUse(string ItemBoxName){
	}
	/// <summary>
	/// Fades the overlay from 0 to 1 over 0.5 s. It leaves the collider and overlay active, so
	/// input stays blocked when it ends.
	/// </summary>
	public virtual IEnumerator FeadIn(){
		FeadCollider.SetActive(true);
		NGUIExtention.SetActive(FeadBG,true);
		float starttime = Time.timeSinceLevelLoad;
		float diff      = Time.timeSinceLevelLoad-starttime;
		float interval  = 0.5f;
		while(diff<=interval){
			diff = Time.timeSinceLevelLoad-starttime;
			float alpha = Mathf.Lerp(0, 1.0f, diff/interval);
			NGUIExtention.SetColor(FeadBG,alpha);
			yield return null;
		}
	}
	/// <summary>
	/// Fades the overlay from 1 to 0 over 2 s, with alpha 0.5 at 1 s. Only then does it remove the
	/// collider and overlay, enable input, and call StartFeadEnd.
	/// </summary>
	public virtual IEnumerator FeadOut(){
		float starttime = Time.timeSinceLevelLoad;
		float diff      = Time.timeSinceLevelLoad-starttime;
		float interval  = 2.0f;
		while(diff<=interval){
			diff = Time.timeSinceLevelLoad-starttime;
			float alpha = Mathf.Lerp(1.0f, 0, diff/interval);
			NGUIExtention.SetColor(FeadBG,alpha);
			yield return null;
		}
		FeadCollider.SetActive(false);
		NGUIExtention.SetActive(FeadBG,false);
		InputObj.InitEnd();
		StartFeadEnd();
	}
	/// <summary>
	/// Acts only while the text is visible, otherwise it does nothing. It hides the text, its tap
	/// collider and its close button, and shows UpCloseBtn again.
	/// </summary>
	public void TextForcingClose(){
		
		if(toolB.Text.gameObject.activeSelf){
			toolB.Text.gameObject.SetActive(false);
			Singleton<NGUIManager>.Instance.TextCollider.SetActive(false);	
			toolB.TextCloseBtn.gameObject.SetActive(false);
			toolB.UpCloseBtn.gameObject.SetActive(true);
		}
	}
}
