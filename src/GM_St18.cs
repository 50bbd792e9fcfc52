/*
 * Runs one puzzle stage. Start binds each tappable gimmick name to a handler, restores the lever
 * position and five radio digits from PlayerPrefs, and keeps the item boxes locked until opening
 * texts 214 and 215 are dismissed. A four-dial lock is solved by turning each dial through eight
 * angles and pressing OK, which opens the shelf box; the lever and radio digits are free toggles.
 * Opening the bag needs the key item selected, which reveals Item[2]; taking it shows text 217,
 * and dismissing that saves lever and radio state before the clear fade. The btnpush and
 * radiobtnpush flags keep coroutine handlers from overlapping on repeated taps.
 */
using System;
using System.Collections;
using UnityEngine;

public class GM_St18 : GM_Base
{
	[SerializeField]
	private GameObject[] DiaryObj;
	[SerializeField]
	private SpriteRenderer[] Item;
	[SerializeField]
	private SpriteRenderer[] BookObj;
	[SerializeField]
	private GameObject[] BagObj;
	[SerializeField]
	private GameObject SokoShelfBoxObj;
	[SerializeField]
	private GameObject SokoShelfBoxOpenObj;
	[SerializeField]
	private GameObject TenkeyOkBtn;
	[SerializeField]
	private SpriteRenderer[] TenkeyBtn;
	[SerializeField]
	private GameObject[] Lamp;
	[SerializeField]
	private GameObject MapBtn;
	[SerializeField]
	private GameObject GItem3;
	/// <summary>
	/// Set when an OK check starts and cleared only on a wrong answer, so after a correct answer
	/// every later OK tap returns at once.
	/// </summary>
	private bool btnpush;
	[SerializeField]
	private GameObject[] LeverObj;
	[SerializeField]
	private GameObject[] RadioDisplayObj;
	[SerializeField]
	private GameObject[] RadioMicLamp;
	[SerializeField]
	private SpriteRenderer[] RadioBtn;
	[SerializeField]
	private tk2dSprite[] RagioNumber;
	[SerializeField]
	private GameObject[] SwicthLamp;
	private bool radiobtnpush;
	/// <summary>
	/// Current position of each of the four dials, as an index 0–7 into RotationValue; all start at
	/// 0.
	/// </summary>
	private int[] SolveCnt = new int[4];
	/// <summary>
	/// Target index for each dial, compared element by element. Through RotationValue, dial 0 must
	/// sit at index 6, which is 90 degrees.
	/// </summary>
	private int[] AnswerInt = new int[]
	{
		6,
		1,
		0,
		6
	};
	/// <summary>
	/// Z angle shown for each dial index; its length of 8 is where TenkeyTap wraps back to 0.
	/// </summary>
	private int[] RotationValue = new int[]
	{
		0,
		-45,
		-90,
		-135,
		180,
		135,
		90,
		45
	};
	/// <summary>
	/// Five radio digits, each kept in 0–9 and shown by the matching RagioNumber sprite.
	/// </summary>
	private int[] RadioSolveCnt = new int[5];
	/// <summary>
	/// Starts true and is replaced in Start only when a saved value exists.
	/// </summary>
	private bool leverflg = true;
	public override void Awake()
	{
		base.Awake();
	}
	public override void Start()
	{
		base.Start();
		this.SwichBoardObj[0].SetActive(false);
		this.BoardUpObj[0].SetActive(false);
		this.SwichBoardObj[1].SetActive(true);
		this.BoardUpObj[1].SetActive(true);
		this.toolT.DiaryGet("item_diary_s", false);
		this.toolB.StageState = 8;
		this.toolB.StageMove(0);
		this.gimmic_item_group.GetGimmicEvent("Diary0").DownEvent = new Action(this.DiaryChange);
		this.gimmic_item_group.GetGimmicEvent("Diary1").DownEvent = new Action(this.Diary1Read);
		this.gimmic_item_group.GetGimmicEvent("Book0").DownEvent = new Action(this.BookChange0);
		this.gimmic_item_group.GetGimmicEvent("Book1").DownEvent = new Action(this.BookChange1);
		this.gimmic_group.GetGimmicEvent("BagClose").DownEvent = new Action(this.BagCloseTap);
		this.gimmic_group.GetGimmicEvent("SokoShelfBox").DownEvent = new Action(this.SokoShelfBoxUp);
		this.gimmic_group.GetGimmicEvent("TenkeyBtn0").DownEvent = new Action(this.TenkeyTap0);
		this.gimmic_group.GetGimmicEvent("TenkeyBtn1").DownEvent = new Action(this.TenkeyTap1);
		this.gimmic_group.GetGimmicEvent("TenkeyBtn2").DownEvent = new Action(this.TenkeyTap2);
		this.gimmic_group.GetGimmicEvent("TenkeyBtn3").DownEvent = new Action(this.TenkeyTap3);
		this.gimmic_group.GetGimmicEvent("TenkeyOkBtn").DownEvent = new Action(this.TenkeyOkBtnTap);
		this.gimmic_group.GetGimmicEvent("Item0").DownEvent = new Action(this.ItemGet0);
		this.gimmic_group.GetGimmicEvent("Item1").DownEvent = new Action(this.ItemGet1);
		this.gimmic_group.GetGimmicEvent("Item2").DownEvent = new Action(this.ItemGet2);
		this.gimmic_group.GetGimmicEvent("Item3").DownEvent = new Action(this.ItemGet3);
		this.MedicineBoxUpObj[0].SetActive(true);
		// Item boxes stay unusable until text 215 is dismissed in TextUnDisp.
		for (int i = 0; i < this.toolT.UseItemBox.Length; i++)
		{
			this.toolT.UseItemBox[i].collider2D.enabled = false;
		}
		this.gimmic_group.GetGimmicEvent("Lever0").DownEvent = new Action(this.LeverTap0);
		this.gimmic_group.GetGimmicEvent("Lever1").DownEvent = new Action(this.LeverTap1);
		this.gimmic_group.GetGimmicEvent("RagioBtn0").DownEvent = new Action(this.RagioTap0);
		this.gimmic_group.GetGimmicEvent("RagioBtn1").DownEvent = new Action(this.RagioTap1);
		this.gimmic_group.GetGimmicEvent("RagioBtn2").DownEvent = new Action(this.RagioTap2);
		this.gimmic_group.GetGimmicEvent("RagioBtn3").DownEvent = new Action(this.RagioTap3);
		this.gimmic_group.GetGimmicEvent("RagioBtn4").DownEvent = new Action(this.RagioTap4);
		this.gimmic_group.GetGimmicEvent("RagioBtn5").DownEvent = new Action(this.RagioTap5);
		this.gimmic_group.GetGimmicEvent("RagioBtn6").DownEvent = new Action(this.RagioTap6);
		this.gimmic_group.GetGimmicEvent("RagioBtn7").DownEvent = new Action(this.RagioTap7);
		this.gimmic_group.GetGimmicEvent("RagioBtn8").DownEvent = new Action(this.RagioTap8);
		this.gimmic_group.GetGimmicEvent("RagioBtn9").DownEvent = new Action(this.RagioTap9);
		// Only the exact strings "true" and "false" change anything; with no saved key neither
		// branch runs, leverflg stays true and the lever objects keep their scene state.
		string SavedLeverFlg = PlayerPrefs.GetString("leverflg", string.Empty);
		if (SavedLeverFlg == "true")
		{
			this.leverflg = true;
			this.LeverObj[0].SetActive(false);
			this.LeverObj[1].SetActive(true);
			this.SwicthLamp[0].SetActive(false);
			this.SwicthLamp[1].SetActive(true);
			this.RadioDisplayObj[0].SetActive(true);
			this.RadioDisplayObj[1].SetActive(false);
			this.RadioMicLamp[0].SetActive(true);
		}
		if (SavedLeverFlg == "false")
		{
			this.leverflg = false;
			this.LeverObj[0].SetActive(true);
			this.LeverObj[1].SetActive(false);
			this.SwicthLamp[0].SetActive(true);
			this.SwicthLamp[1].SetActive(false);
			this.RadioDisplayObj[0].SetActive(false);
			this.RadioDisplayObj[1].SetActive(true);
			this.RadioMicLamp[0].SetActive(false);
		}
		// Missing keys read as 0; the sprite is named by the digit text, so a saved 7 selects
		// sprite "7".
		for (int j = 0; j < this.RadioSolveCnt.Length; j++)
		{
			this.RadioSolveCnt[j] = PlayerPrefs.GetInt("RadioSolveCnt_" + j, 0);
			this.RagioNumber[j].SetSprite(this.RadioSolveCnt[j].ToString());
		}
	}
	public override void StartFeadEnd()
	{
		// Starts the intro chain: 214 is followed by 215, and closing 215 unlocks the controls.
		Singleton<NGUIManager>.Instance.TextDisp(214);
	}
	public override void TextUnDisp(int TextNo)
	{
		if (TextNo == 214)
		{
			Singleton<NGUIManager>.Instance.TextDisp(215);
		}
		// Navigation arrows, map and item boxes become usable only here, after the intro texts.
		if (TextNo == 215)
		{
			for (int i = 0; i < this.toolT.UseItemBox.Length; i++)
			{
				this.toolT.UseItemBox[i].collider2D.enabled = true;
			}
			this.toolB.RightBtn.collider2D.enabled = true;
			this.toolB.RightBtn.GetComponent<UISprite>().enabled = true;
			this.toolB.LeftBtn.collider2D.enabled = true;
			this.toolB.LeftBtn.GetComponent<UISprite>().enabled = true;
			this.MapBtn.collider2D.enabled = true;
		}
		// Text 217 comes from ItemGet2. State is written before the fade starts so the next Start
		// can restore the lever and digits.
		if (TextNo == 217)
		{
			string NowLeverFlg;
			if (this.leverflg)
			{
				NowLeverFlg = "true";
			}
			else
			{
				NowLeverFlg = "false";
			}
			PlayerPrefs.SetString("leverflg", NowLeverFlg);
			for (int i = 0; i < this.RadioSolveCnt.Length; i++)
			{
				PlayerPrefs.SetInt("RadioSolveCnt_" + i, this.RadioSolveCnt[i]);
			}
			base.StartCoroutine(this.ClearFead());
		}
	}
	private IEnumerator SokoShelfBoxTenkeyClear()
	{
		// The close button and item boxes stay blocked during both half-second pauses, so the
		// player cannot leave or use items while the box opens.
		this.toolB.UpCloseBtn.SetActive(false);
		int i = 0;
		while (i < this.toolT.UseItemBox.Length)
		{
			this.toolT.UseItemBox[i].collider2D.enabled = false;
			i++;
		}
		yield return new WaitForSeconds(0.5f);
		Singleton<NGUIManager>.Instance.GimmicUnDisp();
		// Hidden again after GimmicUnDisp, and shown only once the open box is in place.
		this.toolB.UpCloseBtn.SetActive(false);
		yield return new WaitForSeconds(0.5f);
		AudioController.Play("正解");
		this.SokoShelfBoxObj.SetActive(false);
		this.SokoShelfBoxOpenObj.SetActive(true);
		this.toolB.UpCloseBtn.SetActive(true);
		// The open shelf becomes the current gimmic view before item boxes are re-enabled.
		this.GimmicName = "SokoShelf";
		i = 0;
		while (i < this.toolT.UseItemBox.Length)
		{
			this.toolT.UseItemBox[i].collider2D.enabled = true;
			i++;
		}
		yield break;
	}
	private IEnumerator TenkeyClearCheck()
	{
		// A second OK tap while a check runs, or after success, ends here.
		if (!this.btnpush)
		{
			this.btnpush = true;
		}
		else
		{
			yield break;
		}
		AudioController.Play("テンキー");
		int clearnum = 0;
		int i = 0;
		// Counts matching dials; the lock opens only when all four match AnswerInt.
		while (i < this.SolveCnt.Length)
		{
			if (this.SolveCnt[i] == this.AnswerInt[i])
			{
				clearnum++;
			}
			i++;
		}
		if (clearnum == this.AnswerInt.Length)
		{
			// The box, OK button and dials all lose their colliders so the solved lock can no
			// longer change.
			this.SokoShelfBoxObj.collider2D.enabled = false;
			this.Lamp[0].SetActive(false);
			this.Lamp[1].SetActive(true);
			this.TenkeyOkBtn.collider2D.enabled = false;
			i = 0;
			while (i < this.TenkeyBtn.Length)
			{
				this.TenkeyBtn[i].collider2D.enabled = false;
				i++;
			}
			AudioController.Play("正解");
			base.StartCoroutine(this.SokoShelfBoxTenkeyClear());
		}
		else
		{
			Singleton<NGUIManager>.Instance.TextDisp((int)CSVData3.Conversation.TenkeyDifferent);
			// Clearing the flag lets the player try again after the mismatch text.
			this.btnpush = false;
			yield break;
		}
		yield break;
	}
	private void TenkeyOkBtnTap()
	{
		base.StartCoroutine(this.TenkeyClearCheck());
	}
	private void TenkeyTap(int No)
	{
		AudioController.Play("テンキー");
		// Advances one step and wraps: index 7 becomes 8, equals the length, and resets to 0, or 0
		// degrees.
		this.SolveCnt[No]++;
		if (this.SolveCnt[No] == this.RotationValue.Length)
		{
			this.SolveCnt[No] = 0;
		}
		this.TenkeyBtn[No].transform.localRotation = Quaternion.Euler(0f, 0f, this.RotationValue[this.SolveCnt[No]]);
	}
	private void TenkeyTap0()
	{
		this.TenkeyTap(0);
	}
	private void TenkeyTap1()
	{
		this.TenkeyTap(1);
	}
	private void TenkeyTap2()
	{
		this.TenkeyTap(2);
	}
	private void TenkeyTap3()
	{
		this.TenkeyTap(3);
	}
	private void SokoShelfBoxUp()
	{
	}
	private void BagCloseTap()
	{
		bool keySelected = false;
		// Looks for a selected slot whose sprite is the key; ItemPushFlg and SpriteName must be at
		// least as long as ItemBox.
		for (int i = 0; i < this.toolT.ItemBox.Length; i++)
		{
			if (this.toolT.ItemPushFlg[i] && this.toolT.SpriteName[i] == "item_key_01_s")
			{
				keySelected = true;
				break;
			}
		}
		if (keySelected)
		{
			AudioController.Play("鍵");
			this.BagObj[0].SetActive(false);
			this.BagObj[1].SetActive(true);
			// Reveals Item[2] inside the opened bag; tapping it runs ItemGet2, which ends the
			// stage.
			this.Item[2].enabled = true;
			this.Item[2].collider2D.enabled = true;
			// The key is used up once the bag opens.
			Singleton<NGUIManager>.Instance.ItemDelete("item_key_01_s");
		}
		else
		{
			Singleton<NGUIManager>.Instance.TextDisp(216);
		}
	}
	private void BookChange0()
	{
		AudioController.Play("ページめくり");
		this.BookObj[0].gameObject.SetActive(false);
		this.BookObj[1].gameObject.SetActive(true);
	}
	private void BookChange1()
	{
		AudioController.Play("ページめくり");
		this.BookObj[1].gameObject.SetActive(false);
		this.BookObj[2].gameObject.SetActive(true);
		// Turning to the last page also shows text 117.
		Singleton<NGUIManager>.Instance.TextDisp(117);
	}
	private IEnumerator RagioTap(int No, string Place)
	{
		if (!this.radiobtnpush)
		{
			this.radiobtnpush = true;
		}
		else
		{
			yield break;
		}
		AudioController.Play("テンキー");
		// Index into RadioBtn of the tapped button; bottom buttons sit 5 higher, so RagioTap7,
		// digit 2 with "B", is RadioBtn[7]. That button stays enabled while all others are
		// disabled.
		int btnno = No;
		if (Place == "B")
		{
			btnno = No + 5;
		}
		int i = 0;
		while (i < this.RadioBtn.Length)
		{
			if (i != btnno)
			{
				this.RadioBtn[i].collider2D.enabled = false;
			}
			i++;
		}
		// Any open text is closed through the base class before the digit changes.
		base.TextForcingClose();
		if (Place == "T")
		{
			this.RadioSolveCnt[No]++;
		}
		if (Place == "B")
		{
			this.RadioSolveCnt[No]--;
		}
		// Digits wrap both ways: 9 raised gives 10 and becomes 0, and 0 lowered gives -1 and
		// becomes 9.
		if (this.RadioSolveCnt[No] == 10)
		{
			this.RadioSolveCnt[No] = 0;
		}
		if (this.RadioSolveCnt[No] == -1)
		{
			this.RadioSolveCnt[No] = 9;
		}
		this.RagioNumber[No].SetSprite(this.RadioSolveCnt[No].ToString());
		// Other buttons stay disabled for 0.15 seconds, then the flag clears and all buttons are
		// enabled again.
		yield return new WaitForSeconds(0.15f);
		this.radiobtnpush = false;
		i = 0;
		while (i < this.RadioBtn.Length)
		{
			this.RadioBtn[i].collider2D.enabled = true;
			i++;
		}
		yield break;
	}
	/// <summary>
	/// Handlers 0–4 raise digits 0–4 and handlers 5–9 lower the same digits.
	/// </summary>
	private void RagioTap0()
	{
		base.StartCoroutine(this.RagioTap(0, "T"));
	}
	private void RagioTap1()
	{
		base.StartCoroutine(this.RagioTap(1, "T"));
	}
	private void RagioTap2()
	{
		base.StartCoroutine(this.RagioTap(2, "T"));
	}
	private void RagioTap3()
	{
		base.StartCoroutine(this.RagioTap(3, "T"));
	}
	private void RagioTap4()
	{
		base.StartCoroutine(this.RagioTap(4, "T"));
	}
	private void RagioTap5()
	{
		base.StartCoroutine(this.RagioTap(0, "B"));
	}
	private void RagioTap6()
	{
		base.StartCoroutine(this.RagioTap(1, "B"));
	}
	private void RagioTap7()
	{
		base.StartCoroutine(this.RagioTap(2, "B"));
	}
	private void RagioTap8()
	{
		base.StartCoroutine(this.RagioTap(3, "B"));
	}
	private void RagioTap9()
	{
		base.StartCoroutine(this.RagioTap(4, "B"));
	}
	/// <summary>
	/// Sets the same objects as the saved "true" branch in Start, so a restored lever looks the
	/// same as a tapped one.
	/// </summary>
	private void LeverTap0()
	{
		AudioController.Play("正解");
		this.leverflg = true;
		this.LeverObj[0].SetActive(false);
		this.LeverObj[1].SetActive(true);
		this.SwicthLamp[0].SetActive(false);
		this.SwicthLamp[1].SetActive(true);
		this.RadioDisplayObj[0].SetActive(true);
		this.RadioDisplayObj[1].SetActive(false);
		this.RadioMicLamp[0].SetActive(true);
		Singleton<NGUIManager>.Instance.TextDisp(194);
	}
	/// <summary>
	/// Mirror of LeverTap0, matching Start's "false" branch, with text 234.
	/// </summary>
	private void LeverTap1()
	{
		AudioController.Play("正解");
		this.leverflg = false;
		this.LeverObj[0].SetActive(true);
		this.LeverObj[1].SetActive(false);
		this.SwicthLamp[0].SetActive(true);
		this.SwicthLamp[1].SetActive(false);
		this.RadioDisplayObj[0].SetActive(false);
		this.RadioDisplayObj[1].SetActive(true);
		this.RadioMicLamp[0].SetActive(false);
		Singleton<NGUIManager>.Instance.TextDisp(234);
	}
	/// <summary>
	/// Turns the diary from its first to its second page; GimmicItemUnDisp turns it back.
	/// </summary>
	private void DiaryChange()
	{
		AudioController.Play("ページめくり");
		this.DiaryObj[0].SetActive(false);
		this.DiaryObj[1].SetActive(true);
	}
	private void Diary1Read()
	{
		AudioController.Play("ページめくり");
		Singleton<NGUIManager>.Instance.DiaryPageDisp();
	}
	/// <summary>
	/// When the diary or book view closes, its pages reset to the first, so the next open starts
	/// from the beginning.
	/// </summary>
	public override void GimmicItemUnDisp(string Name)
	{
		if (Name == "item_diary_s")
		{
			this.DiaryObj[0].SetActive(true);
			this.DiaryObj[1].SetActive(false);
		}
		if (Name == "item_book_18_01_s")
		{
			MyExtention.SetActive(this.BookObj[0], true);
			MyExtention.SetActive(this.BookObj[1], false);
			MyExtention.SetActive(this.BookObj[2], false);
		}
	}
	private void ItemGet0()
	{
		this.Item[0].gameObject.SetActive(false);
		Singleton<NGUIManager>.Instance.ItemGet("item_book_18_01_s");
		Singleton<NGUIManager>.Instance.TextDisp(120);
	}
	private void ItemGet1()
	{
		this.Item[1].gameObject.SetActive(false);
		Singleton<NGUIManager>.Instance.ItemGet("item_key_01_s");
		Singleton<NGUIManager>.Instance.TextDisp(180);
	}
	/// <summary>
	/// Map and item boxes are locked so nothing interrupts text 217, whose dismissal saves state
	/// and fades out the stage.
	/// </summary>
	private void ItemGet2()
	{
		this.Item[2].gameObject.SetActive(false);
		this.MapBtn.collider2D.enabled = false;
		for (int i = 0; i < this.toolT.UseItemBox.Length; i++)
		{
			this.toolT.UseItemBox[i].collider2D.enabled = false;
		}
		Singleton<NGUIManager>.Instance.TextDisp(217);
	}
	/// <summary>
	/// GItem3 is hidden along with Item[3] when the memo is taken.
	/// </summary>
	private void ItemGet3()
	{
		this.GItem3.SetActive(false);
		this.Item[3].gameObject.SetActive(false);
		Singleton<NGUIManager>.Instance.ItemGet("item_memo_st18_s");
		Singleton<NGUIManager>.Instance.TextDisp(95);
	}
}
