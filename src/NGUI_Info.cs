/*
 * Drives an NGUI menu panel, a map panel and a slide-out detail panel for a chosen map entry, all
 * as coroutines that tween positions, scales, colours and fill amounts over fixed times measured
 * with Time.timeSinceLevelLoad. The public push methods are the entry points; each starts one or
 * more coroutines, and most lock the relevant button's collider while a tween runs and unlock it
 * at the end. MapStageChoice stores SelectNo and raises stbtnflg, which keeps a pulse alive until
 * LineClosePush lowers it and reverses the slide. Awake must run first because it caches the
 * tagged colliders, the buttons' rest position and the ad settings read from PlayerPrefs.
 */
using UnityEngine;
using System.Collections;

public class NGUI_Info : MonoBehaviour {
	
	public UISprite MenuBtn;
	[SerializeField] private GameObject Menu;
	[SerializeField] private GameObject Buttons;
	private GameObject MenuCollider;
	private Vector3 ButtonsInitPos;
	
	[SerializeField] private GameObject Map;
	public UISprite MapBtn;
	/// <summary>
	/// Two entries are used: Awake replaces element 0 with the object tagged MapCollider, while
	/// element 1 must come from the Inspector.
	/// </summary>
	[SerializeField] private GameObject[] MapCollider;
	/// <summary>
	/// Captured on the first MapDisp only, so MapUnDisp returns the map to wherever it sat when
	/// first opened.
	/// </summary>
	private Vector3 MapInitPos;
	[SerializeField] private UI2DSprite[] StageBtn;
	[SerializeField] private UISprite SlideBG;
	[SerializeField] private UI2DSprite LineCloseBtn;
	[SerializeField] private UI2DSprite LineFill;
	[SerializeField] private UILabel[] StName;
	[SerializeField] private UI2DSprite[] GoBtn;
	
	[SerializeField] private GameObject DiaryPage;
	
	//AD広告出現率
	int interstitialmenurate;
	
	/// <summary>
	/// Ads are eligible only when this equals "adon", which is also the default when the key is
	/// missing.
	/// </summary>
	private string adenable = "";
	/// <summary>
	/// Second field of the comma-separated interstitialmode pref; it stays empty when there is no
	/// comma, which turns interstitials off in MenuDisp.
	/// </summary>
	private string interstitialmode_ = "";
	
	private int SelectNo;
	/// <summary>
	/// Raised by MapStageChoice and lowered by BtnAnimeStop; BtnAnimeStart polls it to decide
	/// whether to keep pulsing.
	/// </summary>
	private bool stbtnflg;
	
	private bool mapinit;
	
	void Awake()
	{
		// FindGameObjectWithTag returns null when no object has the tag, so the scene must contain
		// one or SetActive below throws.
		MenuCollider = GameObject.FindGameObjectWithTag("MenuCollider");
		
		MenuCollider.SetActive(false);
		
		MapCollider[0] = GameObject.FindGameObjectWithTag("MapCollider");
		
		MapCollider[0].SetActive(false);
		
		// Rest position of the hidden buttons, used as the target when MenuUnDisp slides them
		// back.
		ButtonsInitPos = Buttons.transform.localPosition;
		
		adenable = PlayerPrefs.GetString("adenable", "adon");
		
		interstitialmenurate = PlayerPrefs.GetInt("interstitialmenurate", 15);

		string modeval = PlayerPrefs.GetString("interstitialmode", "");
		
		if (modeval.IndexOf(",") >= 0){
		
			// For a stored value like "a,nend", splitting on ',' gives ["a","nend"] and only index
			// 1 is kept; anything after a second comma is ignored.
			string[] modes = modeval.Split(","[0]);
			
			interstitialmode_ = modes[1];

		}
	}
	
	public void DiaryPageDisp()
	{
		DiaryPage.SetActive(true);
	}
	
	
	//  ____    _    ____  ____    _    ____
	// | __ )  / \  / ___|/ ___|  / \  / ___|
	// |  _ \ / _ \ \___ \___ \ / _ \ \___ \
	// | |_) / ___ \ ___) |__) / ___ \ ___) |
	// |____/_/   \_\____/____/_/   \_\____/
	public void MenuBtnPush(bool disp)
	{
		if (disp){
			StartCoroutine(MenuDisp());

		}else{
			StartCoroutine(MenuUnDisp());
		}
	}

	IEnumerator MenuDisp()
	{
		// The collider stays off for the whole tween so a second tap cannot start an overlapping
		// coroutine.
		MenuBtn.collider2D.enabled = false;
		
		MenuBtn.spriteName = "btn_menu_02";

		Menu.SetActive(true);

		MenuCollider.SetActive(true);
		
		Buttons.SetActive(true);
		
		float start_time = Time.timeSinceLevelLoad;
		
		float diff = Time.timeSinceLevelLoad - start_time;
		
		float interval = 0.4f;
		
		Vector3 targetpos = Vector3.zero;
		
		// Lerp starts from the current position each frame, so the move eases out; t passes 1 on
		// the last frame and Vector3.Lerp clamps it, so the target is reached and then snapped
		// below.
		while (diff <= interval){
			
			diff = Time.timeSinceLevelLoad - start_time;
			
			Buttons.transform.localPosition = Vector3.Lerp(Buttons.transform.localPosition, targetpos, diff/interval);
			
			yield return null;
		}
		
		Buttons.transform.localPosition = targetpos;
		
		MenuBtn.collider2D.enabled = true;
		
		
		
		// Integer Random.Range returns 0 to 99, so a rate of 15 shows an interstitial on about 15
		// of every 100 openings, and only when an AdManager instance exists and ads are on.
		if (Random.Range(0,100) < interstitialmenurate && Singleton<AdManager>.Instance != null && adenable == "adon" && interstitialmode_ != ""){

			if (interstitialmode_ == "nend"){

				Singleton<AdManager>.Instance.NendInterstitialShow();

			}

			if (interstitialmode_ == "goodad"){

				Singleton<AdManager>.Instance.GoodAdShow();

			}
						
		}
		
		
	}
	
	IEnumerator MenuUnDisp()
	{
		MenuBtn.collider2D.enabled = false;
		
		MenuBtn.spriteName = "btn_menu_01";

		float start_time = Time.timeSinceLevelLoad;
		
		float diff = Time.timeSinceLevelLoad - start_time;
		
		float interval = 0.3f;
		
		Vector3 targetpos = ButtonsInitPos;
		
		while (diff <= interval){
			
			diff = Time.timeSinceLevelLoad - start_time;
			
			Buttons.transform.localPosition = Vector3.Lerp(Buttons.transform.localPosition, targetpos, diff/interval);
			
			yield return null;
		}
		
		Buttons.transform.localPosition = targetpos;
		
		// Panels are hidden only after the slide finishes, so the buttons stay visible while
		// moving back.
		Menu.SetActive(false);

		MenuCollider.SetActive(false);
		
		Buttons.SetActive(false);
		
		MenuBtn.collider2D.enabled = true;
	}
	
	
	//  __  __    _    ____  
	// |  \/  |  / \  |  _ \ 
	// | |\/| | / _ \ | |_) |
	// | |  | |/ ___ \|  __/ 
	// |_|  |_/_/   \_\_|    	
	public void MapBtnPush(bool disp)
	{
		if (disp){
			
			StartCoroutine(MapDisp());
			
		}else{
			
			StartCoroutine(MapUnDisp());
		}
	}
	
	IEnumerator MapDisp()
	{
		// Only the first call records the start position; later calls would otherwise capture the
		// opened position.
		if (!mapinit){
			MapInitPos= Map.transform.localPosition;
			mapinit = true;
		}
		
		MapBtn.spriteName = "btn_map_02";
		
		MapBtn.collider2D.enabled = false;
		
		MapCollider[0].SetActive(true);
		MapCollider[1].SetActive(true);
		
		MapBtn.collider2D.enabled = false;
		
		float start_time = Time.timeSinceLevelLoad;
		
		float diff = Time.timeSinceLevelLoad - start_time;
		
		float interval = 0.4f;

		Vector3 targetpos = Vector3.zero;
		
		Vector3 targetsclale = Vector3.one;

		while (diff <= interval){
			
			diff = Time.timeSinceLevelLoad - start_time;
			
			// Dividing by 2 means t only reaches about 0.5 when the loop ends, so each frame
			// closes at most half of the remaining gap; position is snapped afterwards, scale is
			// not.
			Map.transform.localPosition = Vector3.Lerp(Map.transform.localPosition, targetpos, diff/interval/2);
			
			Map.transform.localScale = Vector3.Lerp(Map.transform.localScale, targetsclale, diff/interval/2);
			
			yield return null;
		}
		
		Map.transform.localPosition = targetpos;
		
		MapBtn.collider2D.enabled = true;

		// In the scene named st4, SendMessage tells the object tagged GameManager that the map has
		// opened; that object must exist in st4.
		if (Application.loadedLevelName == "st4"){
		
			GameObject.FindGameObjectWithTag("GameManager").SendMessage("MapDispEnd");
			
		}

	}
	
	IEnumerator MapUnDisp()
	{
		MapBtn.spriteName = "btn_map_01";
		
		MapBtn.collider2D.enabled = false;
		
		MapCollider[0].SetActive(false);
		MapCollider[1].SetActive(false);
		
		float start_time = Time.timeSinceLevelLoad;
		
		float diff = Time.timeSinceLevelLoad - start_time;
		
		float interval = 0.4f;
		
		Vector3 targetpos = MapInitPos;
		
		// Shrinking to zero scale hides the map without deactivating it.
		Vector3 targetsclale = Vector3.zero;
		
		while (diff <= interval){
			
			diff = Time.timeSinceLevelLoad - start_time;
			
			Map.transform.localPosition = Vector3.Lerp(Map.transform.localPosition, targetpos, diff/interval);
			
			Map.transform.localScale = Vector3.Lerp(Map.transform.localScale, targetsclale, diff/interval);
			
			yield return null;
		}
		
		MapBtn.collider2D.enabled = true;
	}
	
	public void MapStageChoice(string Name)
	{
		// All entries are hidden and made untappable first; only the chosen entry's renderer is
		// turned back on for the pulse.
		for (int i=0;i<StageBtn.Length;i++){
			StageBtn[i].enabled = false;
			StageBtn[i].collider2D.enabled = false;
			StageBtn[i].color = new Color(1,1,1,0.01f);				
		}
		
		// The last character of Name is the index, e.g. "Stage3" gives 3; it must be a digit that
		// is valid for StageBtn, StName and GoBtn, or Parse or the indexing throws.
		int no = int.Parse(Name.Substring(Name.Length - 1));
		
		SelectNo = no;
		
		StageBtn[no].enabled = true;
		
		stbtnflg = true;
		
		// The three coroutines run side by side: the map button fades out in 0.1s, the chosen
		// entry pulses, and the panel plays its staged opening.
		StartCoroutine(MapBtnFeadOut());
		StartCoroutine(BtnAnimeStart(no));
		StartCoroutine(SlideMove(no));
	}
	
	IEnumerator MapBtnFeadOut()
	{
		// The map button stays locked after this fade; MapBtnFeadIn unlocks it when LineClosePush
		// runs.
		MapBtn.collider2D.enabled = false;
		
		float start_time = Time.timeSinceLevelLoad;
		
		float diff = Time.timeSinceLevelLoad - start_time;
		
		float interval = 0.1f;
		
		while (diff <= interval){
			
			diff = Time.timeSinceLevelLoad - start_time;
			
			float alpha = Mathf.Lerp(1,0,diff/interval);
			
			MapBtn.color = new Color(1,1,1,alpha);
			
			yield return null;
		}				
	}
	
	IEnumerator BtnAnimeStart(int No)
	{
		if (stbtnflg == false){
			yield break;
		}
		
		// One frame passes before the first fade starts.
		yield return null;
		
		float start_time = Time.timeSinceLevelLoad;
		
		float diff = Time.timeSinceLevelLoad - start_time;
		
		float interval = 0.5f;
		
		// One pulse is a 0.5s fade out then a 0.5s fade in, with the flag checked before, during
		// and after each half.
		while (diff <= interval){
			
			diff = Time.timeSinceLevelLoad - start_time;
			
			float alpha = Mathf.Lerp(1,0,diff/interval);
			
			StageBtn[No].color = new Color(1,1,1,alpha);
			
			if (stbtnflg == false){
				yield break;
			}
			
			yield return null;
		}
		
		if (stbtnflg == false){
			yield break;
		}
		
		start_time = Time.timeSinceLevelLoad;
		
		diff = Time.timeSinceLevelLoad - start_time;
		
		while (diff <= interval){
			
			diff = Time.timeSinceLevelLoad - start_time;
			
			float alpha = Mathf.Lerp(0,1,diff/interval);
			
			StageBtn[No].color = new Color(1,1,1,alpha);
			
			if (stbtnflg == false){
				yield break;
			}
			
			yield return null;
		}
		
		if (stbtnflg == false){
			yield break;
		}
		
		// Each cycle starts a fresh copy of itself, so the pulse repeats until stbtnflg is false.
		StartCoroutine(BtnAnimeStart(No));
	}
	
	IEnumerator SlideMove(int No)
	{
		SlideBG.enabled = true;
		
		float start_time = Time.timeSinceLevelLoad;
		
		float diff = Time.timeSinceLevelLoad - start_time;
		
		float interval = 0.1f;
		
		// Stage 1, 0.1s: the background slides x from 0 to 245 while its alpha rises from 0.2 to
		// 0.4.
		while (diff <= interval){
			
			diff = Time.timeSinceLevelLoad - start_time;
			
			float alpha = Mathf.Lerp(0.2f,0.4f,diff/interval);
			
			float move = Mathf.Lerp(0f,245f,diff/interval);
			
			SlideBG.color = new Color(0,0,0,alpha);
			
			Vector3 pos = SlideBG.transform.localPosition;
			
			pos.x = move;
			SlideBG.transform.localPosition = pos;
			
			yield return null;
		}
		
		start_time = Time.timeSinceLevelLoad;
		
		diff = Time.timeSinceLevelLoad - start_time;
		
		interval = 0.2f;
		
		// Stage 2, 0.2s: the line fills from empty to full.
		while (diff <= interval){
			
			diff = Time.timeSinceLevelLoad - start_time;
			
			float fill = Mathf.Lerp(0f,1f,diff/interval);
			
			LineFill.fillAmount = fill;
			
			yield return null;
		}
		
		start_time = Time.timeSinceLevelLoad;
		
		diff = Time.timeSinceLevelLoad - start_time;
		
		interval = 0.4f;
		
		// Stage 3, 0.4s: the chosen name fades in.
		while (diff <= interval){
			
			diff = Time.timeSinceLevelLoad - start_time;
			
			float alpha = Mathf.Lerp(0f,1f,diff/interval);
			
			StName[No].color = new Color(1,1,1,alpha);
			
			yield return null;
		}
		
		start_time = Time.timeSinceLevelLoad;
		
		diff = Time.timeSinceLevelLoad - start_time;
		
		interval = 0.1f;
		
		// Stage 4, 0.1s: the go button fills, and only then does it become tappable.
		while (diff <= interval){
			
			diff = Time.timeSinceLevelLoad - start_time;
			
			float fill = Mathf.Lerp(0f,1f,diff/interval);
			
			GoBtn[No].fillAmount = fill;
			
			yield return null;
		}
		
		GoBtn[No].collider2D.enabled = true;
		
		// In st4 the GameManager gets FillEnd once the go button is usable, and SlideMoveEnd once
		// the close button is.
		if (Application.loadedLevelName == "st4"){
		
			GameObject.FindGameObjectWithTag("GameManager").SendMessage("FillEnd");
		
		}
		
		start_time = Time.timeSinceLevelLoad;
		
		diff = Time.timeSinceLevelLoad - start_time;
		
		interval = 0.4f;
		
		// Stage 5, 0.4s: the close button fades in before its collider is enabled.
		while (diff <= interval){
			
			diff = Time.timeSinceLevelLoad - start_time;
			
			float alpha = Mathf.Lerp(0f,1f,diff/interval);
			
			LineCloseBtn.color = new Color(1,1,1,alpha);
			
			yield return null;
		}
		
		LineCloseBtn.collider2D.enabled = true;
		
		if (Application.loadedLevelName == "st4"){
		
			GameObject.FindGameObjectWithTag("GameManager").SendMessage("SlideMoveEnd");
		
		}
		
	}
	
	public void LineCloseBtnColliderFalse()
	{
		LineCloseBtn.collider2D.enabled = false;
	}
	
	/// <summary>
	/// Works on SelectNo from the last MapStageChoice, so a choice must have been made first.
	/// </summary>
	public void LineClosePush()
	{					
		StartCoroutine(MapBtnFeadIn());
		StartCoroutine(BtnAnimeStop(SelectNo));
		
		StartCoroutine(SlideUnMove(SelectNo));
	}
	
	IEnumerator MapBtnFeadIn()
	{
		float start_time = Time.timeSinceLevelLoad;
		
		float diff = Time.timeSinceLevelLoad - start_time;
		
		float interval = 0.4f;
		
		while (diff <= interval){
			
			diff = Time.timeSinceLevelLoad - start_time;
			
			float alpha = Mathf.Lerp(0,1,diff/interval);
			
			MapBtn.color = new Color(1,1,1,alpha);
			
			yield return null;
		}
		
		MapBtn.collider2D.enabled = true;	
	}
	
	IEnumerator BtnAnimeStop(int No)
	{
		stbtnflg = false;
		
		StopCoroutine(BtnAnimeStart(No));
		
		// Waits one frame so a running BtnAnimeStart sees the lowered flag and exits before the
		// buttons are reset.
		yield return null;
		
		// Every entry is enabled and tappable again at alpha 0.01, the same faint colour
		// MapStageChoice set.
		for (int i=0;i<StageBtn.Length;i++){
			
			StageBtn[i].enabled = true;
			StageBtn[i].collider2D.enabled = true;
			
			StageBtn[i].color = new Color(1,1,1,0.01f);				
		}
	}
	
	IEnumerator SlideUnMove(int No)
	{
		// Colliders go off first so neither close nor go can be pressed while the panel retracts.
		LineCloseBtn.collider2D.enabled = false;
		
		for (int i=0;i<GoBtn.Length;i++){
			GoBtn[i].collider2D.enabled = false;
		}
		
		float start_time = Time.timeSinceLevelLoad;
		
		float diff = Time.timeSinceLevelLoad - start_time;
		
		float interval = 0.4f;
		
		// Every part reverses together over 0.4s, unlike the staged opening; e.g. at diff 0.2 fill
		// is 0.5, x is 122.5 and background alpha is 0.2.
		while (diff <= interval){
			
			diff = Time.timeSinceLevelLoad - start_time;
			
			float alpha = Mathf.Lerp(1,0,diff/interval);
			float alpha2 = Mathf.Lerp(0.4f,0f,diff/interval);
			
			float fill = Mathf.Lerp(1f,0f,diff/interval);
			
			float move = Mathf.Lerp(245f,0f,diff/interval);
			
			LineFill.fillAmount = fill;
			
			GoBtn[No].fillAmount = fill;
			
			LineCloseBtn.color = new Color(1,1,1,alpha);
			
			StName[No].color = new Color(1,1,1,alpha);
			
			SlideBG.color = new Color(0,0,0,alpha2);
			
			Vector3 pos = SlideBG.transform.localPosition;
			
			pos.x = move;
			SlideBG.transform.localPosition = pos;
			
			yield return null;
		}
		
		// The background renderer is turned off only after it has reached x 0 and alpha 0.
		SlideBG.enabled = false;
		
	}
	
	public void MapStagePush(string Name)
	{
		
	}
	
}
