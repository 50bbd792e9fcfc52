/*
 * Drives a stage built around a diary, a cleaning chain and a tilt-lock puzzle, ending when a
 * final item is picked up. Start binds tap handlers and grants the diary. Closing the diary the
 * first time starts texts 122 to 134, and the last of these unlocks the controls. A dry sheet
 * becomes wet at WaterUp, and the wet sheet fades the dirt away, which enables the shelf-box
 * keypad. On the keypad, Update turns YellowObj[1] with device tilt and records in SlideClear
 * whether it sits in the target window. The OK button checks both SlideClear entries before
 * opening the box. Picking up Item1 locks the controls and shows text 139, whose closing starts
 * ClearFead.
 */
using UnityEngine;
using System.Collections;

public class GM_St10 : GM_Base
{
	[SerializeField]
	private GameObject[] DiaryObj;

	[SerializeField]
	private SpriteRenderer[] Item;

	[SerializeField]
	private SpriteRenderer[] ShelfBoxObj;

	[SerializeField]
	private SpriteRenderer DirtObj;

	[SerializeField]
	private GameObject[] ShelfBoxTenkeyObj;

	[SerializeField]
	private GameObject ShelfBoxOpenObj;

	[SerializeField]
	private SpriteRenderer[] SheetObj;

	[SerializeField]
	private GameObject TenkeyOkBtn;

	[SerializeField]
	private GameObject WaterUpObj;

	[SerializeField]
	private GameObject[] YellowObj;

	/// <summary>
	/// Set once by a correct OK press; it stops Update from turning the dial any further.
	/// </summary>
	private bool TenekeyClearFlg;

	[SerializeField]
	private GameObject[] Lamp;

	[SerializeField]
	private GameObject MapBtn;

	[SerializeField]
	private GameObject GItem0;

	/// <summary>
	/// Ensures the diary-close intro text 122 is shown only on the first close.
	/// </summary>
	private bool firstflg;

	/// <summary>
	/// Update writes only index 1; index 0 is written only through the public SlideCheck. The OK
	/// button needs both to be true.
	/// </summary>
	private bool[] SlideClear = new bool[2];

	public override void Awake()
	{
		base.Awake();
	}

	public override void Start()
	{
		base.Start();
		// The diary is granted here with false and again with true one frame later in _Start.
		toolT.DiaryGet("item_diary_s", false);
		toolB.StageState = 5;
		toolB.StageMove(0);
		stage_group.GetGimmicEvent("Door").DownEvent = DoorTap;
		stage_group.GetGimmicEvent("Rock").DownEvent = RockTap;
		gimmic_item_group.GetGimmicEvent("Diary0").DownEvent = DiaryChange;
		gimmic_item_group.GetGimmicEvent("Diary1").DownEvent = Diary1Read;
		gimmic_group.GetGimmicEvent("ShelfBox0").DownEvent = ShelfBoxUp;
		gimmic_group.GetGimmicEvent("ShelfBox1").DownEvent = ShelfBoxUp;
		gimmic_group.GetGimmicEvent("WaterUp").DownEvent = WaterUpTap;
		gimmic_group.GetGimmicEvent("Dirt").DownEvent = DirtTap;
		gimmic_group.GetGimmicEvent("ShelfBoxTenkey").DownEvent = ShelfBoxTenkeyUp;
		gimmic_group.GetGimmicEvent("TenkeyOkBtn").DownEvent = TenkeyOkBtnTap;
		gimmic_group.GetGimmicEvent("Item0").DownEvent = ItemGet0;
		gimmic_group.GetGimmicEvent("Item1").DownEvent = ItemGet1;
		MedicineBoxUpObj[0].SetActive(true);
		StartCoroutine(_Start());
	}

	private IEnumerator _Start()
	{
		// Waits one frame before locking every use-item box until text 134 closes.
		yield return null;
		for (int i = 0; i < toolT.UseItemBox.Length; i++)
		{
			toolT.UseItemBox[i].collider2D.enabled = false;
		}
		// SE volume is zeroed around the second DiaryGet so any sound effect it plays is silent.
		AudioController.GetCategory("SE").Volume = 0;
		toolT.DiaryGet("item_diary_s", true);
		AudioController.GetCategory("SE").Volume = 1;
		toolB.UpItemCloseBtn.SetActive(false);
	}

	public override void TextUnDisp(int TextNo)
	{
		// Closing each of texts 122 to 133 shows the next one; closing 134 re-enables the item
		// boxes, both arrows and the map button.
		if (TextNo == 122)
		{
			Singleton<NGUIManager>.Instance.TextDisp(123);
		}
		if (TextNo == 123)
		{
			Singleton<NGUIManager>.Instance.TextDisp(124);
		}
		if (TextNo == 124)
		{
			Singleton<NGUIManager>.Instance.TextDisp(125);
		}
		if (TextNo == 125)
		{
			Singleton<NGUIManager>.Instance.TextDisp(126);
		}
		if (TextNo == 126)
		{
			Singleton<NGUIManager>.Instance.TextDisp(127);
		}
		if (TextNo == 127)
		{
			Singleton<NGUIManager>.Instance.TextDisp(128);
		}
		if (TextNo == 128)
		{
			Singleton<NGUIManager>.Instance.TextDisp(129);
		}
		if (TextNo == 129)
		{
			Singleton<NGUIManager>.Instance.TextDisp(130);
		}
		if (TextNo == 130)
		{
			Singleton<NGUIManager>.Instance.TextDisp(131);
		}
		if (TextNo == 131)
		{
			Singleton<NGUIManager>.Instance.TextDisp(132);
		}
		if (TextNo == 132)
		{
			Singleton<NGUIManager>.Instance.TextDisp(133);
		}
		if (TextNo == 133)
		{
			Singleton<NGUIManager>.Instance.TextDisp(134);
		}
		if (TextNo == 134)
		{
			for (int a = 0; a < toolT.UseItemBox.Length; a++)
			{
				toolT.UseItemBox[a].collider2D.enabled = true;
			}
			toolB.RightBtn.collider2D.enabled = true;
			toolB.RightBtn.GetComponent<UISprite>().enabled = true;
			toolB.LeftBtn.collider2D.enabled = true;
			toolB.LeftBtn.GetComponent<UISprite>().enabled = true;
			MapBtn.collider2D.enabled = true;
		}

		if (TextNo == 139)
		{
			// Final text closed: the gimmick view is closed and the stage clear fade starts.
			Singleton<NGUIManager>.Instance.GimmicUnDisp();
			StartCoroutine(ClearFead());
		}

	}

	/// <summary>
	/// Locks the close button and item boxes while the box opens, then swaps the keypad object for
	/// the open box after two 0.5 s waits. The close button is set inactive again after
	/// GimmicUnDisp; only then are the controls restored.
	/// </summary>
	private IEnumerator ShelfBoxTenkeyClear()
	{
		toolB.UpCloseBtn.SetActive(false);
		for (int i = 0; i < toolT.UseItemBox.Length; i++)
		{
			toolT.UseItemBox[i].collider2D.enabled = false;
		}
		yield return new WaitForSeconds(0.5f);
		Singleton<NGUIManager>.Instance.GimmicUnDisp();
		toolB.UpCloseBtn.SetActive(false);
		yield return new WaitForSeconds(0.5f);
		AudioController.Play("正解");
		ShelfBoxTenkeyObj[0].SetActive(false);
		ShelfBoxOpenObj.SetActive(true);
		toolB.UpCloseBtn.SetActive(true);
		for (int i = 0; i < toolT.UseItemBox.Length; i++)
		{
			toolT.UseItemBox[i].collider2D.enabled = true;
		}
	}

	private void TenkeyOkBtnTap()
	{
		if (SlideClear[0] && SlideClear[1])
		{
			TenekeyClearFlg = true;
			// Disabling these colliders together with TenekeyClearFlg freezes the puzzle so it
			// cannot be solved twice.
			ShelfBoxTenkeyObj[0].collider2D.enabled = false;
			YellowObj[0].collider2D.enabled = false;
			Lamp[0].SetActive(false);
			Lamp[1].SetActive(true);
			TenkeyOkBtn.collider2D.enabled = false;
			AudioController.Play("正解");
			StartCoroutine(ShelfBoxTenkeyClear());
		}
		else
		{
			// Any wrong state, including a dial outside 220–230 degrees, only shows the mismatch
			// text.
			Singleton<NGUIManager>.Instance.TextDisp((int)CSVData3.Conversation.TenkeyDifferent);
		}
	}

	private void Update()
	{
		// Only runs while the keypad view is open and unsolved.
		if (ShelfBoxTenkeyObj[1].activeSelf && !TenekeyClearFlg)
		{
			Vector3 acceleration = Input.acceleration;
			Vector3 localEulerAngles = YellowObj[1].transform.localEulerAngles;
			float tilt = acceleration.x;
			// Dead zone: tilts within ±0.3 on x leave the dial still.
			if (acceleration.x < 0.3f && acceleration.x > -0.3f)
			{
				tilt = 0f;
			}
			// The raw x value is added per frame as degrees, so acceleration.x 0.5 turns the dial
			// 0.5 degrees each frame.
			localEulerAngles.z += tilt;
			YellowObj[1].transform.localEulerAngles = localEulerAngles;
			// localEulerAngles reports z in 0..360, so the window is 220 to 230 degrees exclusive.
			// Leaving it clears SlideClear[1] again.
			if (localEulerAngles.z > 220f && localEulerAngles.z < 230f)
			{
				SlideCheck(1, true);
			}
			else
			{
				SlideCheck(1, false);
			}
		}
	}

	public void SlideCheck(int no, bool flg)
	{
		SlideClear[no] = flg;
	}

	private IEnumerator DirtFadeAnime()
	{
		float starttime = Time.timeSinceLevelLoad;
		float diff = Time.timeSinceLevelLoad - starttime;
		float interval = 1f;
		while (diff <= interval)
		{
			diff = Time.timeSinceLevelLoad - starttime;
			float alpha = Mathf.Lerp(1f, 0f, diff / interval);
			DirtObj.color = new Color(1f, 1f, 1f, alpha);
			yield return null;
		}
		// The keypad becomes tappable only after the dirt has fully faded.
		ShelfBoxTenkeyObj[0].collider2D.enabled = true;
		Singleton<NGUIManager>.Instance.TextDisp(260);
	}

	private void DirtTap()
	{
		// Scans every selected item box; both flags can end up true if both sheets are selected.
		bool wetSheetSelected = false;
		bool drySheetSelected = false;
		for (int i = 0; i < toolT.ItemBox.Length; i++)
		{
			if (toolT.ItemPushFlg[i] && toolT.SpriteName[i] == "item_sheet_02_s")
			{
				wetSheetSelected = true;
			}
			if (toolT.ItemPushFlg[i] && toolT.SpriteName[i] == "item_sheet_01_s")
			{
				drySheetSelected = true;
			}
		}
		if (wetSheetSelected)
		{
			AudioController.Play("ボタン");
			DirtObj.collider2D.enabled = false;
			SheetObj[0].enabled = false;
			SheetObj[1].enabled = true;
			StartCoroutine(DirtFadeAnime());
		}
		if (drySheetSelected)
		{
			Singleton<NGUIManager>.Instance.TextDisp(264);
		}
		// With no sheet selected, only the hint text 136 is shown.
		if (!wetSheetSelected && !drySheetSelected)
		{
			Singleton<NGUIManager>.Instance.TextDisp(136);
		}
	}

	private void WaterUpTap()
	{
		bool drySheetSelected = false;
		for (int i = 0; i < toolT.ItemBox.Length; i++)
		{
			if (toolT.ItemPushFlg[i] && toolT.SpriteName[i] == "item_sheet_01_s")
			{
				drySheetSelected = true;
			}
		}
		// The dry sheet is swapped for the wet one, and WaterUp's collider is turned off so this
		// happens once; other selections do nothing.
		if (drySheetSelected)
		{
			WaterUpObj.collider2D.enabled = false;
			Singleton<NGUIManager>.Instance.ItemDelete("item_sheet_01_s");
			Singleton<NGUIManager>.Instance.ItemGet("item_sheet_02_s");
			Singleton<NGUIManager>.Instance.TextDisp(137);
		}
	}

	private void ShelfBoxTenkeyUp()
	{
		TextForcingClose();
	}

	private void ShelfBoxUp()
	{
	}

	public override void DrawerTap1()
	{
		base.DrawerTap1();
		// Item0 and both shelf boxes are drawn and tappable only while drawer 1 is open;
		// DrawerUpTap1 reverses each of these.
		Item[0].enabled = true;
		Item[0].collider2D.enabled = true;
		ShelfBoxObj[0].enabled = true;
		ShelfBoxObj[0].collider2D.enabled = true;
		ShelfBoxObj[1].enabled = true;
		ShelfBoxObj[1].collider2D.enabled = true;
	}

	public override void DrawerUpTap1()
	{
		base.DrawerUpTap1();
		Item[0].enabled = false;
		Item[0].collider2D.enabled = false;
		ShelfBoxObj[0].enabled = false;
		ShelfBoxObj[0].collider2D.enabled = false;
		ShelfBoxObj[1].enabled = false;
		ShelfBoxObj[1].collider2D.enabled = false;
	}
	
	private void DoorTap()
	{
		AudioController.Play("ドア開かない");
		Singleton<NGUIManager>.Instance.TextDisp((int)CSVData3.Conversation.Door);
	}

	private void RockTap()
	{
		Singleton<NGUIManager>.Instance.TextDisp((int)CSVData3.Conversation.Pise0044);
	}

	private void DiaryChange()
	{
		AudioController.Play("ページめくり");
		DiaryObj[0].SetActive(false);
		DiaryObj[1].SetActive(true);
	}

	private void Diary1Read()
	{
		AudioController.Play("ページめくり");
		Singleton<NGUIManager>.Instance.DiaryPageDisp();
	}

	public override void GimmicItemDisp(string Name)
	{
		GimmicItemName = Name;
		// Viewing the wet sheet shows text 138; any other item only records its name.
		if (Name == "item_sheet_02_s")
		{
			Singleton<NGUIManager>.Instance.TextDisp(138);
		}
	}

	public override void GimmicItemUnDisp(string Name)
	{
		if (Name == "item_diary_s")
		{
			// Closing the diary resets it to its first page object.
			DiaryObj[0].SetActive(true);
			DiaryObj[1].SetActive(false);
			if (!firstflg)
			{
				firstflg = true;
				Singleton<NGUIManager>.Instance.TextDisp(122);
			}
		}
	}

	private void ItemGet0()
	{
		Item[0].gameObject.SetActive(false);
		GItem0.gameObject.SetActive(false);
		Singleton<NGUIManager>.Instance.ItemGet("item_sheet_01_s");
		Singleton<NGUIManager>.Instance.TextDisp(135);
	}

	private void ItemGet1()
	{
		// Final pickup: locks the map button, item boxes and both arrows, then shows text 139,
		// whose closing clears the stage.
		AudioController.Play("アイテムゲット");
		Item[1].gameObject.SetActive(false);
		MapBtn.collider2D.enabled = false;
		for (int i = 0; i < toolT.UseItemBox.Length; i++)
		{
			toolT.UseItemBox[i].collider2D.enabled = false;
		}
		toolB.LeftBtn.collider2D.enabled = false;
		toolB.RightBtn.collider2D.enabled = false;
		toolB.LeftBtn.GetComponent<UISprite>().enabled = false;
		toolB.RightBtn.GetComponent<UISprite>().enabled = false;
		Singleton<NGUIManager>.Instance.TextDisp(139);
	}
}
