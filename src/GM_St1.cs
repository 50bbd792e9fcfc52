/*
 * Runs an opening sequence for this stage, then a small two-item pickup. After the start fade, the
 * info panel and toolbar are hidden while an overlay fades out, and each closed text advances the
 * sequence through TextUnDisp. Closing text 0 fades in a background layer, and closing text 1
 * fades both layers out and brightens the base background. The UI then comes back and texts 2 to
 * 19 follow. ItemGetFlg records the two pickups, and closing text 20 or 21 after both are taken
 * locks the controls and shows text 22, whose closing starts ClearFead.
 */
using UnityEngine;
using System.Collections;

public class GM_St1 : GM_Base
{

	[SerializeField]
	private GameObject Schale;

	[SerializeField]
	private GameObject[] Item;

	[SerializeField]
	private SpriteRenderer[] Bottle;

	[SerializeField]
	private GameObject St1FeadObj;
	
	[SerializeField]
	private UISprite St1FeadBG;

	[SerializeField]
	private SpriteRenderer[] St1BG;

	[SerializeField]
	private SpriteRenderer BaseBg;

	[SerializeField]
	private GameObject InfoObj;

	[SerializeField]
	private GameObject Toolbar_TObj;

	/// <summary>
	/// Index 0 is set by ItemGet0 and index 1 by ItemGet1; both must be true before TextUnDisp ends
	/// the stage.
	/// </summary>
	private bool[] ItemGetFlg = new bool[2];

	public override void Awake()
	{
		base.Awake();
	}

	public override void Start()
	{
		base.Start();
		if(Singleton<AdManager>.Instance!=null){
			Singleton<AdManager>.Instance.BannerHide("下段バナー");
			Singleton<AdManager>.Instance.BannerHide("上段バナー");
		}
		// Item1's collider is only switched on by BottleTap, so the second item cannot be picked
		// up before the bottle is tapped.
		gimmic_group.GetGimmicEvent("Item0").DownEvent = ItemGet0;
		gimmic_group.GetGimmicEvent("Item1").DownEvent = ItemGet1;
		gimmic_group.GetGimmicEvent("Bottle0").DownEvent = BottleTap;
	}

	public override void StartFeadEnd()
	{
		// Both are hidden for the whole intro and shown again only at the end of BaseBGFeadOut.
		InfoObj.SetActive(false);
		Toolbar_TObj.SetActive(false);
		StartCoroutine(St1FeadBGFeadOut());
	}

	private IEnumerator St1FeadBGFeadOut()
	{
		float starttime = Time.timeSinceLevelLoad;
		float diff = Time.timeSinceLevelLoad - starttime;
		float interval = 1f;
		while (diff <= interval)
		{
			diff = Time.timeSinceLevelLoad - starttime;
			// Mathf.Lerp clamps t to 0..1, so a last frame where diff overshoots still lands on
			// exactly 0; at diff 0.25 alpha is 0.75.
			float alpha = Mathf.Lerp(1f, 0f, diff / interval);
			NGUIExtention.SetColor(St1FeadBG, alpha);
			yield return null;
		}
		// Turning off the overlay's collider lets taps reach the scene beneath it once it is
		// invisible.
		St1FeadBG.collider2D.enabled = false;
		Singleton<NGUIManager>.Instance.TextDisp(0);
	}

	private IEnumerator St1BG1FeadIn()
	{
		float starttime = Time.timeSinceLevelLoad;
		float diff = Time.timeSinceLevelLoad - starttime;
		float interval = 0.5f;
		while (diff <= interval)
		{
			diff = Time.timeSinceLevelLoad - starttime;
			// This layer only reaches 0.2 alpha; at diff 0.25 of the 0.5 s interval it is 0.1.
			float alpha = Mathf.Lerp(0f, 0.2f, diff / interval);
			MyExtention.SetColor(St1BG[1], alpha);
			yield return null;
		}
		Singleton<NGUIManager>.Instance.TextDisp(1);
	}

	private IEnumerator St1BG1AllFeadOut()
	{
		float starttime = Time.timeSinceLevelLoad;
		float diff = Time.timeSinceLevelLoad - starttime;
		// Fades both layers over 3 s from their end values (1 and 0.2), waits another second, then
		// hands off to BaseBGFeadOut.
		float interval = 3f;
		while (diff <= interval)
		{
			diff = Time.timeSinceLevelLoad - starttime;
			float alpha0 = Mathf.Lerp(1f, 0f, diff / interval);
			float alpha1 = Mathf.Lerp(0.2f, 0f, diff / interval);
			MyExtention.SetColor(St1BG[0], alpha0);
			MyExtention.SetColor(St1BG[1], alpha1);
			yield return null;
		}
		yield return new WaitForSeconds(1f);
		StartCoroutine(BaseBGFeadOut());
	}

	private IEnumerator BaseBGFeadOut()
	{
		float starttime = Time.timeSinceLevelLoad;
		float diff = Time.timeSinceLevelLoad - starttime;
		float interval = 1f;
		while (diff <= interval)
		{
			diff = Time.timeSinceLevelLoad - starttime;
			// Moves from 0.588 grey to white; at diff 0.5 each channel is 0.794.
			float brightness = Mathf.Lerp(0.588f, 1f, diff / interval);
			BaseBg.color = new Color(brightness, brightness, brightness, 1f);
			yield return null;
		}
		// Ends the intro: restores the banners, info panel, toolbar and right button, then shows
		// text 2.
		St1BG[0].collider2D.enabled = false;
		if(Singleton<AdManager>.Instance!=null){
			Singleton<AdManager>.Instance.BannerShow("下段バナー");
			Singleton<AdManager>.Instance.BannerShow("上段バナー");
		}
		InfoObj.SetActive(true);
		Toolbar_TObj.SetActive(true);
		toolB.RightBtn.collider2D.enabled = true;
		toolB.RightBtn.GetComponent<UISprite>().enabled = true;
		Singleton<NGUIManager>.Instance.TextDisp(2);
	}

	public override void TextUnDisp(int TextNo)
	{
		if (TextNo == 0)
		{
			StartCoroutine(St1BG1FeadIn());
		}

		if (TextNo == 1)
		{
			StartCoroutine(St1BG1AllFeadOut());
		}

		// Texts 2 to 18 each chain to the next, so closing 18 shows 19. Closing text 4 dims the
		// base background back to grey, and closing text 19 restores it to white.
		for (int a = 2; a < 19; a++)
		{
			if (TextNo == 4)
			{
				BaseBg.color = new Color(0.588f, 0.588f, 0.588f, 1f);
			}
			if (TextNo == a)
			{
				Singleton<NGUIManager>.Instance.TextDisp(a + 1);
			}
		}
		if (TextNo == 19)
		{
			BaseBg.color = new Color(1f, 1f, 1f, 1f);
		}

		if (TextNo == 20 || TextNo == 21)
		{
			// The ending only starts when both pickups are done. This locks the item boxes and
			// both arrow buttons, clears GimmicName and shows text 22.
			if (ItemGetFlg[0] && ItemGetFlg[1])
			{
				for (int a = 0; a < toolT.UseItemBox.Length; a++)
				{
					toolT.UseItemBox[a].collider2D.enabled = false;
				}
				GimmicName = string.Empty;
				Singleton<NGUIManager>.Instance.TextDisp(22);
				toolB.LeftBtn.collider2D.enabled = false;
				toolB.RightBtn.collider2D.enabled = false;
				toolB.LeftBtn.GetComponent<UISprite>().enabled = false;
				toolB.RightBtn.GetComponent<UISprite>().enabled = false;
				Singleton<NGUIManager>.Instance.GimmicUnDisp2();
			}
		}

		if (TextNo == 22)
		{
			// ClearFead starts from transparent black.
			FeadBG.color = new Color(0f, 0f, 0f, 0f);
			StartCoroutine(ClearFead());
		}

	}

	public override void DrawerTap0()
	{
		// Schale is visible only while drawer 0 is open.
		Schale.SetActive(true);
		base.DrawerTap0();
	}

	public override void DrawerUpTap0()
	{
		Schale.SetActive(false);
		base.DrawerUpTap0();
	}

	private void BottleTap()
	{
		AudioController.Play("瓶");
		Bottle[0].gameObject.SetActive(false);
		Bottle[1].gameObject.SetActive(true);
		Item[1].collider2D.enabled = true;
	}

	private void ItemGet0()
	{
		Item[0].gameObject.SetActive(false);
		Singleton<NGUIManager>.Instance.ItemGet("item_needle_s");
		Singleton<NGUIManager>.Instance.TextDisp(20);
		ItemGetFlg[0] = true;
		// Whichever pickup happens second disables every use-item box; the ending itself waits for
		// text 20 or 21 to close.
		if (ItemGetFlg[0] && ItemGetFlg[1])
		{
			for (int a = 0; a < toolT.UseItemBox.Length; a++)
			{
				toolT.UseItemBox[a].collider2D.enabled = false;
			}
		}
	}

	private void ItemGet1()
	{
		Item[1].gameObject.SetActive(false);
		Singleton<NGUIManager>.Instance.ItemGet("item_bottle_shodoku_s");
		Singleton<NGUIManager>.Instance.TextDisp(21);
		ItemGetFlg[1] = true;
		if (ItemGetFlg[0] && ItemGetFlg[1])
		{
			for (int a = 0; a < toolT.UseItemBox.Length; a++)
			{
				toolT.UseItemBox[a].collider2D.enabled = false;
			}
		}
	}
}
