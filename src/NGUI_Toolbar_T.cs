/*
 * Manages the item plate. Pickup methods put a sprite name into the first free ItemBox slot, or
 * the last slot for the diary, and UseItem cycles a slot through select, show and release while
 * moving a cursor and notifying GM_Base and NGUIManager. ItemPushFlg and ItemUpFlg hold that cycle
 * per slot, and OldUseItemNo resets them when another slot is pressed. It also opens the hint
 * board for the current scene's stage and toggles it open or closed.
 */
using UnityEngine;
using System.Collections;

public class NGUI_Toolbar_T : MonoBehaviour {

	public UISprite Cursor;
	public UISprite[] UseItemBox;	// エメラルドスプラッシュのアイコンを配置する画像を格納
	public UISprite[] ItemBox;		// プレートに貼られた、獲得したアイテムが格納されている

	public string[] SpriteName;		// UseItemBoxの中にあるエメラルドスプラッシュの画像名格納

	public  bool[] ItemPushFlg;		// trueで選択、falseで開閉
	public  bool[] ItemUpFlg;

	private UnityEngine.Camera ui_camera;
	//-------------------------------------

	public GameObject MenuBtn;

	public GameObject BtnHint;
	[SerializeField]
	private	GameObject	BtnHintClose;
	[SerializeField]
	private GameObject  HintCollider;
	[SerializeField]
	private AdWebViewHint hintview ;
	private string OldUseItemNo = string.Empty;

	void Awake()
	{
		ui_camera = GameObject.FindGameObjectWithTag("NGUICamera").GetComponent<Camera>();

		// The arrays are sized from UseItemBox, and the same index No addresses slots in both box
		// arrays.
		SpriteName 			= new string[UseItemBox.Length];
		ItemPushFlg			= new bool[UseItemBox.Length];
		ItemUpFlg 			= new bool[UseItemBox.Length];

		// 看板
		if(Application.loadedLevelName.Substring(0, 2)=="st"){
			int stageNo = int.Parse (Application.loadedLevelName.Substring(2));
			hintview.HintShow(stageNo, hintview.transform, ui_camera);
		}else{
			hintview.HintShow(1, hintview.transform, ui_camera);
		}


		for(int i=0; i<SpriteName.Length; i++)
			SpriteName[i] = string.Empty;
	}

	public void UseItem(int No)
	{
		// アイテムを仕舞ってるときは、メソッド終了
		if( !ItemBox[No].enabled )
		{
			// Presses on an empty slot, whose sprite is disabled, are ignored.
			return;
		}

		AudioController.Play("アイテムUP");

		// OldUseItemNo holds the last pressed slot as a string and is empty before the first
		// press. Pressing a different slot clears every slot's flags, so only one slot is in the
		// cycle at a time.
		if(OldUseItemNo == string.Empty){
			OldUseItemNo = No.ToString();
		}
		else
		{
			if(OldUseItemNo != No.ToString())
			{
				for( int i=0; i<UseItemBox.Length; i++ )
				{
					ItemPushFlg[i] 	= false;
					ItemUpFlg[i] 	= false;
				}
				OldUseItemNo = No.ToString();
			}
		}




		// 画像名を格納
		SpriteName[No] = ItemBox[No].spriteName;
		// Per slot, the first press selects and uses the item, the second shows it, and the third
		// hides the cursor, clears both flags and unuses it.
		if( !ItemPushFlg[No] )
		{
			// A hidden cursor snaps onto the slot, while a visible one glides there through
			// CursorMove.
			if(!Cursor.enabled)
			{
				Cursor.transform.localPosition = UseItemBox[No].transform.localPosition;
				Cursor.enabled = true;
			}
			else
			{
				StopCoroutine( CursorMove(No) );
				StartCoroutine( CursorMove(No) );
			}

			ItemPushFlg[No] = true;
			Singleton<GM_Base>.Instance.GimmicItemUse( ItemBox[No].spriteName );	// GM_Base.cs
		}
		else if( !ItemUpFlg[No] )
		{
			if(!Cursor.enabled)
			{
				Cursor.transform.localPosition = UseItemBox[No].transform.localPosition;
				Cursor.enabled = true;
			}
			else
			{
				StopCoroutine( CursorMove(No) );
				StartCoroutine( CursorMove(No) );
			}

			ItemUpFlg[No] = true;
			Singleton<NGUIManager>.Instance.GimmicItemDisp( ItemBox[No].spriteName );	// NGUIManager.cs
			Singleton<GM_Base>.Instance.GimmicItemDisp( ItemBox[No].spriteName );		// GM_Base.cs
		}
		else
		{
			if(Cursor.enabled)
				Cursor.enabled = false;

			ItemPushFlg[No] = false;
			ItemUpFlg[No]	= false;

			Singleton<GM_Base>.Instance.GimmicItemUnUse( ItemBox[No].spriteName );
		}
	}

	bool cursormoveflg;
	/// <summary>
	/// cursormoveflg lets a newer CursorMove stop an older one. The newcomer sees the flag set,
	/// clears it and waits a frame; the older loop sees it cleared after its yield and quits; then
	/// the newcomer sets it again.
	/// </summary>
	private IEnumerator CursorMove(int No)
	{
		if(cursormoveflg == true)
		{
			cursormoveflg = false;
			yield return null;
		}
		cursormoveflg = true;

		float 	start_time 	= Time.timeSinceLevelLoad;
		float 	diff 		= Time.timeSinceLevelLoad - start_time;
		float 	interval 	= 0.5f;

		var		targetpos	= UseItemBox[No].transform.localPosition;

		// Lerp starts from the current position each frame, so the cursor closes in faster than
		// linearly and lands on the target once diff/interval reaches 1 after 0.5 s.
		while ( diff <= interval )
		{
			diff = Time.timeSinceLevelLoad - start_time;
			Cursor.transform.localPosition
			 = Vector3.Lerp(Cursor.transform.localPosition, targetpos, diff / interval);

			yield return null;


			if(cursormoveflg == false)
				yield break;
		}
		
		cursormoveflg = false;

	}


	public void GimmicItemUnDisp( string ItemBoxName )
	{
		for( int i=0; i < ItemBox.Length; i++ )
		{
			// Only the first enabled slot with that sprite has its shown flag cleared, and its
			// selection stays.
			if( ItemBox[i].enabled && ItemBox[i].spriteName == ItemBoxName)
			{
				Singleton<GM_Base>.Instance.GimmicItemUnDisp( ItemBoxName );
				ItemUpFlg[i] = false;

				break;
			}
		}
	}

	public void FirstItemGet( string GetItemName )
	{
		for( int i=0; i < ItemBox.Length; i++ )
		{
			// Fills the first empty slot; when every slot is full, nothing changes.
			if( !ItemBox[i].enabled )
			{
				ItemBox[i].spriteName 	= GetItemName;	// 画像名格納
				SpriteName[i]		 	= GetItemName;
				ItemBox[i].enabled	 	= true;
				ItemBox[i].MakePixelPerfect();		//	オリジナルのサイズのサイズに変更
				break;
			}
		}

	}

	public void ItemGet( string GetItemName )
	{
		// Places the item the same way as FirstItemGet, but also announces it through GM_Base and
		// NGUIManager.
		int get_id = 0;
		for( int i=0; i < ItemBox.Length; i++ )
		{
			if( !ItemBox[i].enabled )
			{
				ItemBox[i].spriteName 	= GetItemName;
				SpriteName[i]		 	= GetItemName;
				ItemBox[i].enabled	 	= true;
				ItemBox[i].MakePixelPerfect();

				// GimmicText
				Singleton<GM_Base>.Instance.GimmicItemDisp( GetItemName );		// GM_Base.cs
				Singleton<NGUIManager>.Instance.GimmicItemDisp( GetItemName );	// NGUIManager.cs

				get_id = i;	// この時点でのIはボックスのID
				break;
			}
		}

	}

	// 日記取得	重複なし
	public void DiaryGet( string GetItemName ,  bool firstget )
	{
		// The diary overwrites the last slot whether or not it is filled, and it is announced only
		// when firstget is true.
		int last = ItemBox.Length - 1;	// 日記は最終INDEXと決め打ちにする
		ItemBox[last].spriteName = GetItemName;	// 日記
		SpriteName[last]		 = GetItemName;
		ItemBox[last].enabled	 	= true;
		ItemBox[last].MakePixelPerfect();
		if(firstget){
			// GimmicText
			Singleton<GM_Base>.Instance.GimmicItemDisp( GetItemName );		// GM_Base.cs
			Singleton<NGUIManager>.Instance.GimmicItemDisp( GetItemName );	// NGUIManager.cs
		}
	}


	/*** ボックスからアイテムを削除 ***/
	public void ItemDelete( string UseItemName )
	{
		for( int i=0; i < ItemBox.Length; i++ )
		{
			// Every slot holding that sprite is cleared, not just the first.
			if( ItemBox[i].spriteName == UseItemName )
			{
				SpriteName[i] = string.Empty;
				ItemBox[i].enabled = false;
				ItemPushFlg[i] = false;
				ItemUpFlg[i]   = false;
			}
		}

		Cursor.enabled = false;	// リストからはずれて、Update()が回らなくなるのでやっとく
	}

	/*** 看板 ***/
	public void HintDisp(){
		// Opening and closing the hint set the same four objects to opposite states.
		BtnHint.SetActive(false);
		BtnHintClose.SetActive(true);
		HintCollider.SetActive(true);
		hintview.SetVisibilityOn();
	}
	public void HintUnDisp(){
		BtnHint.SetActive(true);
		BtnHintClose.SetActive(false);
		HintCollider.SetActive(false);
		hintview.SetVisibilityOff();
	}

}
