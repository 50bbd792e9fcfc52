/*
 * Shows a stage hint page in a native web view placed under a chosen UI element, and hides the ad
 * banner while the page is visible. HintShow works out the top margin, then HintView creates,
 * loads and positions the web view once; later calls reuse it as it is. SetVisibilityOn and
 * SetVisibilityOff toggle the view and the blocking collider together and swap banner visibility
 * in opposite directions. Showing the view also posts a form request to the server.
 */
using UnityEngine;
using System;
using System.Collections;

#pragma warning disable 0067

[RequireComponent(typeof(WebViewObject))]
public class AdWebViewHint : MonoBehaviour
{
	private string UrlMenu;
	WebViewObject webViewObjectHint;
	int height;
	bool isinit;
	NGUIManager UI;
	[SerializeField]
	GameObject HintCollider;
	[SerializeField]
	GameObject Info;

    void Start()
    {
        UI = GameObject.Find("UI Root").GetComponent<NGUIManager>();
		HintCollider = GameObject.FindGameObjectWithTag("HintCollider");
		HintCollider.SetActive(false);
	}

	public void HintShow(int StNo, Transform pos = null, Camera uicame = null)
	{
		if (pos != null && uicame != null) {
			// Screen y counts up from the bottom, so this is the distance from the top edge: on a
			// 1920 px tall screen with the point at y 1500, the top margin becomes 420.
			height = Screen.height - (int)uicame.WorldToScreenPoint(pos.position).y;
		}
		else {
			height = 0;
		}

		this.gameObject.transform.parent = Info.transform;

		HintView(StNo);

	}

	public void HintView(int StageNo)
	{
		// The web view object is made on the first call only, and isinit lets only that call load the
		// page and set margins.
		if (webViewObjectHint == null)
			webViewObjectHint = (new GameObject("webViewObjectHint")).AddComponent<WebViewObject>();
		if ((webViewObjectHint != null) && (!isinit))
		{
			try
			{
				// The stage number and the saved ad setting (default "adon") go out as query
				// parameters; the OS value is fixed.
				string urlMenu = ServerExamination.BaseURL + "/hint.php" + "?os=" + "android" + "&stage=" + StageNo+ "&adenable=" + PlayerPrefs.GetString("adenable","adon");
				webViewObjectHint.Init(
						cb: (msg) =>
						{
							Debug.Log(string.Format("CallFromJS[{0}]", msg));
						});
				webViewObjectHint.LoadURLWithData(urlMenu);
				try
				{
					isinit = true;
					webViewObjectHint.SetMargins(0, height, 0, 0);
				}
				catch (Exception e)
				{
				}
			}
			catch (Exception e)
			{
			}
		}
	}

	public void SetVisibilityOn()
	{
		// Until HintView has loaded the page there is nothing to show, so the banners, the
		// collider and the server log are left untouched.
		if (!isinit)
		{
			return;
		}

		if(Singleton<AdManager>.Instance != null && Singleton<NGUIManager>.Instance != null && UI != null){
			if (UI.gimmic_up_flg || UI.gimmic_item_up_flg)
				Singleton<AdManager>.Instance.BannerHide("アップ画面バナー");
			else
				Singleton<AdManager>.Instance.BannerHide("下段バナー");
		}
        StartCoroutine(logToServer());

		HintCollider.SetActive(true);
		webViewObjectHint.SetVisibility(true);

	}

	public void SetVisibilityOff()
	{
		if(Singleton<AdManager>.Instance != null && Singleton<NGUIManager>.Instance != null && UI != null){
			if (UI.gimmic_up_flg || UI.gimmic_item_up_flg)
				Singleton<AdManager>.Instance.BannerShow("アップ画面バナー");
			else
				Singleton<AdManager>.Instance.BannerShow("下段バナー");
		}
		HintCollider.SetActive(false);
		webViewObjectHint.SetVisibility(false);
	}

    private IEnumerator logToServer()
    {
        WWWForm form = new WWWForm();
        form.AddField("hash", PlayerPrefs.GetString("hash"), System.Text.Encoding.UTF8);
        form.AddField("os", 1);

        // do not have to escape parameters manually
        string url = ServerExamination.BaseURL + "hint_update.php";
        using (WWW www = new WWW(url, form))
        {
            // wait for finishing
            yield return www;
            try
            {
            }
            catch (Exception e)
            {
                Debug.LogWarning("エラー : " + e.Message);
            }
        }
    }
}
