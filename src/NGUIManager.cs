/*
 * Central UI controller that other scripts reach as Singleton<NGUIManager>.Instance. It opens and
 * closes gimmick and item-box close-ups, text panels, menus, hints and scene changes, playing a
 * sound and swapping banners for most of them. Awake finds its scene objects by tag, so those tags
 * must exist. Close-ups share UpCollider and the two up flags. Closing a gimmick asks GimmicGroup
 * for a parent view to reopen, and closing an item box reopens the gimmick whose name is stored in
 * GM_Base.GimmicName. Scene changes fade FeadBG in before loading.
 */
using UnityEngine;
using System.Collections;

public class NGUIManager : Singleton<NGUIManager>
{
	[SerializeField]
	private GameObject GM;
	
	[SerializeField]
	private GimmicGroup gimmic_group;
	
	[SerializeField]
	private GimmicItemGroup gimmic_item_group;
	
	[SerializeField]
	private NGUI_Info info;
	
	[SerializeField]
	private NGUI_Toolbar_T toolT;
	[SerializeField]
	private NGUI_Toolbar_B toolB;

	[SerializeField]
	private GameObject Tuto;
	
	[SerializeField]
	private GameObject Rectangle;
	
	[SerializeField]
	private GameObject Fead;

	[SerializeField]
	private UISprite FeadBG;
	
	[SerializeField]
	private GameObject MoreApp;
	
	private GameObject UpCollider;
	public GameObject TextCollider;
	public bool gimmic_up_flg;
	public bool gimmic_item_up_flg;
	
	private string adenable  = string.Empty;
	private string interstitialmode_ = string.Empty;

	
	// Use this for initialization
	void Awake () 
	{
		GM = GameObject.FindGameObjectWithTag("GameManager");
		
		gimmic_group = GameObject.FindGameObjectWithTag("GimmicGroup").GetComponent<GimmicGroup>();
	
		gimmic_item_group = GameObject.FindGameObjectWithTag("GimmicItemGroup").GetComponent<GimmicItemGroup>();
		
		UpCollider = GameObject.FindGameObjectWithTag("UpCollider");	
		// UpCollider and TextCollider are found while they are active and then hidden;
		// FindGameObjectWithTag does not return inactive objects, so these references must be
		// kept.
		UpCollider.SetActive(false);
		
		TextCollider = GameObject.FindGameObjectWithTag("TextCollider");	
		TextCollider.SetActive(false);
		
		// Ads default to on when nothing is stored.
		adenable = PlayerPrefs.GetString("adenable","adon");
		
		//インタースティシャルを実施する際のモード input = nend or goodad
		string resMode = PlayerPrefs.GetString("interstitialmode",string.Empty);
		// Only the part before the first comma is used, e.g. "a,b" gives "a". A value without a
		// comma leaves the mode empty, so OnApplicationPause shows no interstitial.
		if (resMode.IndexOf(",") >= 0) 
		{
			string[] sResMode = resMode.Split (',');
			interstitialmode_ = sResMode[0];
		}
	}

	public void GimmicDisp()
	{
		AudioController.Play ("アップ");
		// Marks a gimmick close-up as open so TextUnDisp knows to close it.
		gimmic_up_flg = true;
		
		toolB.GimmicDisp();
		UpCollider.SetActive(true);
		
		// Ad calls are skipped when no AdManager exists.
		if(Singleton<AdManager>.Instance != null)
		{
			Singleton<AdManager>.Instance.BannerHide("下段バナー");
			Singleton<AdManager>.Instance.BannerShow("アップ画面バナー");
		}
	}
	
	public void GimmicUnDispNameDelete()
	{
		// Stores the parent view to return to in GM_Base.GimmicName, or clears it, so
		// GimmicItemUnDisp can reopen that view later.
		bool RedisplayFlg = gimmic_group.RedisplayCheck();
		if (RedisplayFlg)
						Singleton<GM_Base>.Instance.GimmicName = gimmic_group.GimmicUpName;
				else
						Singleton<GM_Base>.Instance.GimmicName = string.Empty;
	}
	
	public void GimmicUnDisp()
	{
		AudioController.Play ("ボタン");
		gimmic_up_flg = false;
		
		UpCollider.SetActive(false);
		toolB.GimmicUnDisp();
	
		// RedisplayCheck reads which view is active, so it must run before
		// GimmicGroup.GimmicUnDisp hides them all; afterwards it would find nothing active.
		bool RedisplayFlg = gimmic_group.RedisplayCheck();
		//ギミックを解除する
		gimmic_group.GimmicUnDisp();
		
		if(Singleton<AdManager>.Instance != null)
		{
			Singleton<AdManager>.Instance.BannerShow("下段バナー");
			Singleton<AdManager>.Instance.BannerHide("アップ画面バナー");
		}
		
		// Redisplay shows the parent view and calls GimmicDisp, which sets gimmic_up_flg, swaps
		// the banners back and plays the up sound, undoing the close steps above.
		if(RedisplayFlg)
		{
			gimmic_group.Redisplay();
			UpCollider.SetActive(true);
		}
	}

	/// <summary>
	/// Closes the gimmick close-up without sound and without returning to a parent view.
	/// </summary>
	public void GimmicUnDisp2()
	{
		gimmic_up_flg = false;
		UpCollider.SetActive(false);
		toolB.GimmicUnDisp();
		gimmic_group.GimmicUnDisp();
		if(Singleton<AdManager>.Instance != null)
		{
			Singleton<AdManager>.Instance.BannerShow("下段バナー");
			Singleton<AdManager>.Instance.BannerHide("アップ画面バナー");
		}
	}
	
	public void GimmicItemDisp(string ItemBoxName)
	{
		AudioController.Play ("アップ");
		this.gimmic_item_up_flg = true;
		
		// The gimmick view is hidden before the item box is shown, and the lower toolbar switches
		// from the gimmick layout to the item layout.
		gimmic_group.GimmicUnDisp();
		
		gimmic_item_group.GimmicItemDisp(ItemBoxName);
		
		toolB.GimmicUnDisp();
		toolB.GimmicItemDisp();
		UpCollider.SetActive(true);
		
		if(Singleton<AdManager>.Instance != null)
		{
			Singleton<AdManager>.Instance.BannerHide("下段バナー");
			Singleton<AdManager>.Instance.BannerShow("アップ画面バナー");
		}
	}
	
	public void GimmicItemUnDisp()
	{
		AudioController.Play ("ボタン");
		this.gimmic_item_up_flg = false;
		gimmic_item_group.GimmicItemUnDisp();
		toolB.GimmicItemUnDisp();
		
		UpCollider.SetActive(false);
		
		if(Singleton<AdManager>.Instance != null)
		{
			Singleton<AdManager>.Instance.BannerShow("下段バナー");
			Singleton<AdManager>.Instance.BannerHide("アップ画面バナー");
		}
		
		// A non-empty GimmicName, set by GimmicUnDispNameDelete, reopens that gimmick and restores
		// the close-up UI through GimmicDisp.
		if(Singleton<GM_Base>.Instance.GimmicName != string.Empty)
		{
			gimmic_group.GimmicDisp(Singleton<GM_Base>.Instance.GimmicName);
			GimmicDisp();
		}
	}


	///////////////////////////////////////////
	//ギミックアイテムボックスを直前のギミックへ復帰させないアップ解除
	public void GimmicItemUnDisp2()
	{
		this.gimmic_item_up_flg = false;
		gimmic_item_group.GimmicItemUnDisp();
		toolB.GimmicItemUnDisp();
		
		UpCollider.SetActive(false);
		
		if(Singleton<AdManager>.Instance != null)
		{
			Singleton<AdManager>.Instance.BannerShow("下段バナー");
			Singleton<AdManager>.Instance.BannerHide("アップ画面バナー");
		}
	}
	//////////////////////////////////////////
	//BigText用
	public void TextDisp(int TextNo)
	{
		toolB.TextDisp(TextNo);
		TextCollider.SetActive(true);
	}
	
	public void TextUnDisp()
	{
		AudioController.Play ("ボタン");
		TextCollider.SetActive(false);
		toolB.TextUnDisp();
		// Closing the text also closes any open close-up, each with its own sound.
		if(gimmic_up_flg)
			GimmicUnDisp();
		if(gimmic_item_up_flg)
			GimmicItemUnDisp();
	}
	
	public void MenuBtnPush()
	{
		AudioController.Play ("ボタン");
		// The sprite name holds the current state: "btn_menu_01" passes true and any other sprite
		// passes false.
		if(info.MenuBtn.spriteName == "btn_menu_01")
		{
			info.MenuBtnPush(true);
		}
		else
		{
			info.MenuBtnPush(false);
		}
	}
	public void MapBtnPush()
	{
		AudioController.Play ("ボタン");
		if(info.MapBtn.spriteName == "btn_map_01")
		{
			info.MapBtnPush(true);
		}
		else
		{
			info.MapBtnPush(false);
		}
	}
	public void LineClosePush()
	{
		AudioController.Play ("ボタン");
		info.LineClosePush();
	}
	
	public void MapStageChoice(string Name)
	{
		AudioController.Play ("ボタン");
		info.MapStageChoice(Name);
	}
	
	public void MapStagePush(string Name)
	{
		AudioController.Play ("ボタン");
	}
	
	public void StageArrow(string vectol)
	{
		AudioController.Play ("ボタン");
		toolB.StageArrow(vectol);
	}
	
	//////////////////////////////////
	
	public void ItemGet(string GetItemName)
	{
		AudioController.Play ("アイテムゲット");
		toolT.ItemGet(GetItemName);
	}
	
	public void ItemDelete(string UseItemName)
	{
		toolT.ItemDelete(UseItemName);
	}
	
	public void GimmicItemName(string ItemBoxName)
	{
		toolT.GimmicItemUnDisp(ItemBoxName);
	}
	
	public void UseItem(string ItemBoxName)
	{
		// The index is the last character of the box name, e.g. "ItemBox3" gives 3. Only one digit
		// is read, and a non-digit ending throws.
		int index = int.Parse(ItemBoxName.Substring(ItemBoxName.Length-1));
		
		toolT.UseItem(index);
	}
	
	public void DiaryPageDisp()
	{
		info.DiaryPageDisp();
	}
	
	public void HintDisp()
	{
		AudioController.Play ("ボタン");
		toolT.HintDisp();
	}
	
	public void HintUnDisp()
	{
		AudioController.Play ("ボタン");
		toolT.HintUnDisp();
	}
	
	public void RectangleDisp()
	{
		Rectangle.SetActive(true);
	}
	
	public void RectangleUnDisp()
	{
		Rectangle.SetActive(false);
	}
	
	//もっとゲームを
	public void MoreAppBtnPush()
	{
		AudioController.Play("ボタン");
		if(Singleton<AdManager>.Instance != null)
			Singleton<AdManager>.Instance.MoreAppShow();
	}
	
	//遊びも機能
	public void BtnAsobiPush()
	{
		AudioController.Play("ボタン");
		string url = string.Empty;
		url = "http://games.example/more";
		
		Application.OpenURL(url);
	}
	
	//レビューを書く
	public void ReviewPush(){
		AudioController.Play("ボタン");
		PlayerPrefs.SetString("ReviewFin","Fin");
		
		string url = PlayerPrefs.GetString("reviewurl");
		Application.OpenURL(url);
	}
	
	public void BtnTutoPush()
	{
		AudioController.Play("ボタン");
		Tuto.SetActive(true);
	}

	//シーンの読み込み
	public void SceneHome()
	{
		AudioController.Play("ボタン");
		Application.LoadLevel("Title");
	}
	
	//シーンの読み込み
	public void SceneRetry()
	{
		AudioController.Play("ボタン");
		// Scene names are "st" plus a number, so "st3" parses to 3 and reloads "st3".
		int Stage = int.Parse(Application.loadedLevelName.Substring(2));
		
		string SceneName = "st" + Stage.ToString();
		
		SceneChange(SceneName);
	}
	
	//シーンの読み込み
	public void SceneNext()
	{
		AudioController.Play("ボタン");
		// From "st3" this loads "st4".
		int Stage = int.Parse(Application.loadedLevelName.Substring(2));
		Stage ++;
		string SceneName = "st" + Stage.ToString();
		
		SceneChange(SceneName);
	}
	
	//シーンの読み込み
	public void SceneChange(string scene_name)
	{
		// The fade object is shown before the coroutine starts tinting it.
		Fead.SetActive(true);
		
		StartCoroutine(this.FeadInAnime(scene_name));
	}
	
	private IEnumerator FeadInAnime(string scene_name)
	{
		
		float starttime = Time.timeSinceLevelLoad;        //starttattimeにゲーム開始から今までの秒数を入力
        float diff = Time.timeSinceLevelLoad - starttime;    //diffはゲーム開始から今までの経過時間
        float interval = 0.4f;


        // Alpha rises from 0 to 1 over 0.4 seconds of level time, e.g. 0.2 s in gives 0.5. Lerp
        // clamps, so the last pass past 0.4 s sets 1.
        while (diff <= interval)
        {
			
            diff = Time.timeSinceLevelLoad - starttime;    //経過時間=今まで時間ー処理開始前の時間
            float alpha = Mathf.Lerp(0.0f, 1.0f, diff / interval);
			
            //オブジェクトの色を設定する
             FeadBG.SetColor(alpha);

            yield return null;
        }
		// One more frame lets the fully opaque overlay render before the load.
		yield return null;
		
		Application.LoadLevel(scene_name);
	}
	
	public void BtnReportPush ()
	{
		AudioController.Play("ボタン");
		//送り先のアドレス
		string toEmail = "support@reports.example";
 
		//件名
		string subject = "軍艦島からの脱出：不具合報告";
 
		// EscapeURL encodes spaces as "+", which a mailto subject would show literally, so they
		// are turned into %20.
		subject = WWW.EscapeURL(subject).Replace("+", "%20");
		// The version text is appended after escaping, so it is not encoded.
		subject = subject + "ver"+"101";
 
		Application.OpenURL("mailto:" + toEmail + "?subject=" + subject);
	}
	
	void OnApplicationPause(bool Pause)
	{
		// Runs only on resume, and only when ads are on and a mode was read in Awake.
		if(!Pause)
		{
			if(Singleton<AdManager>.Instance != null && this.adenable == "adon")
			{
				if (this.interstitialmode_ == "nend") {
					Singleton<AdManager>.Instance.NendInterstitialShow();
				}
				if (this.interstitialmode_ == "goodad") {
					Singleton<AdManager>.Instance.GoodAdShow();
				}
			}
		}
	}
}
