/*
 * Drives the stage-select screen: on load it shows the banners, marks unlocked stages, fades in
 * from black and grows the map to full scale. Picking a stage hides the other map buttons, pulses
 * the chosen one and slides in a panel that reveals the stage name, its sub-stage labels and its
 * buttons in sequence; closing reverses the panel and restores the buttons. Each animation is a
 * coroutine that steps a Lerp by time since level load once per frame. SelectNo and btnflg carry
 * the current choice and pulse state between the open and close paths, and ScreenFlg lets only one
 * scene change start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StageSelect : MonoBehaviour {
    Color WhiteA = new Color(1, 1, 1, 0.0f);
    Color White = new Color(1, 1, 1, 1.0f);

    //フラグ
    bool ScreenFlg;
    //ゲームオブジェクト
    [SerializeField]
    private GameObject Map;
    [SerializeField]
    private GameObject Fead;

    [SerializeField]
    private UISprite FeadOutBG;
	//ツールバー
	[SerializeField]
	private UIAnchor Toolbar_B;
    //マップ画像
    [SerializeField]
    private UI2DSprite[] StageBtn;
    [SerializeField]
    private UISprite SlideBG;
    [SerializeField]
    private GameObject SlideCollider;
    [SerializeField]
    private UI2DSprite CloseBtn;
    [SerializeField]
    private UI2DSprite LineFill;
    //マップ名
    [SerializeField]
    private UILabel[] StName;
    [SerializeField]
    private UILabel[] stlabel;
    [SerializeField]
    private UI2DSprite[] stbtn;
    [SerializeField]
    private StageSelectNames[] SelectNames;
    [SerializeField]
    private PlaceChange[] PlaceObj;

    private string adenable = string.Empty;
    private int interstitialselectrate;
    private string interstitialmode_ =string.Empty;
    private string interstitialmode_2 =string.Empty;

    void Awake() {
		// The anchor offset is 100 plus a saved adjustment, so a stored 20 gives 120.
		Toolbar_B.pixelOffset.y = 100 + PlayerPrefs.GetInt("toolpos", 0);
        adenable = PlayerPrefs.GetString("adenable","adon");
        interstitialselectrate = PlayerPrefs.GetInt("interstitialselectrate", 100);
        string interstitialmode = PlayerPrefs.GetString("interstitialmode", string.Empty);
        // Modes are read only when the stored string has a comma: "a,b" sets the two fields to "a"
        // and "b", while a value without a comma leaves both empty.
        if (interstitialmode.IndexOf(",") >= 0)
        {
            string[] modes = interstitialmode.Split(',');
            interstitialmode_ = modes[0];
            interstitialmode_2 = modes[1];
        }
    }

    IEnumerator Start() {
        if (Singleton<AdManager>.Instance != null){
            Singleton<AdManager>.Instance.BannerShow("下段バナー");
            Singleton<AdManager>.Instance.BannerShow("上段バナー");
        }
        // Unlocked stages are those up to and including ClearStageNo; index 0 gets the unlocked
        // colors even with no saved progress.
        int ClearStageNo = PlayerPrefs.GetInt("ClearStageNo", 0);
        stlabel[0].color = WhiteA;
        stbtn[0].color = White;

        if (ClearStageNo != 0) {
            for (int No = 0; No < stlabel.Length; No++) {
                // With ClearStageNo 2, entries 0, 1 and 2 get a transparent label and a white
                // button, and the rest keep their editor colors.
                if (No <= ClearStageNo) {
                    stlabel[No].color = WhiteA;
                    stbtn[No].color = White;
                }
            }
        }
        // Starts fully black so FeadOut can fade from opaque to clear.
        FeadOutBG.color = new Color(0, 0, 0, 1.0f);
        yield return StartCoroutine(FeadOut());
    }

    int SelectNo;
    bool btnflg;
    /// <summary>
    /// The button name's last character is the stage index, so "Stage3" selects 3; only one digit
    /// is read, which limits indexes to 0 through 9.
    /// </summary>
    public void StageChoice(string Name) {
        for (int gCnt = 0; gCnt < StageBtn.Length; gCnt++) {
            StageBtn[gCnt].enabled = false;
            StageBtn[gCnt].collider2D.enabled = false;
            // Every map button is disabled and made nearly transparent, then only the chosen one
            // is re-enabled so its pulse shows while its collider stays off.
            StageBtn[gCnt].color = new Color(1, 1, 1, 0.01f);
        }
        int no = int.Parse(Name.Substring((Name.Length) - 1));
        SelectNo = no;
        StageBtn[no].enabled = true;
        // btnflg must be set before BtnAnimeStart runs, because that coroutine exits at once when
        // it is false.
        btnflg = true;
        StartCoroutine(BtnAnimeStart(no));
        StartCoroutine(SlideMove(no));
    }
    /// <summary>
    /// Four phases run back to back: the background slides to x 245 while its alpha goes from 0.2
    /// to 0.4 in 0.2 s, the line fills in 0.3 s, the name fades in over 0.5 s, then each sub-stage
    /// label slides and fades and its button fills, 0.2 s each.
    /// </summary>
    IEnumerator SlideMove(int No) {
        SlideCollider.collider2D.enabled = true;
        SlideBG.enabled = true;
        float starttime = Time.timeSinceLevelLoad;
        float diff = Time.timeSinceLevelLoad - starttime;
        float inserval = 0.2f;
        // diff is refreshed before use, so the last frame can use a ratio just above 1, which Lerp
        // clamps to the end value.
        while (diff <= inserval) {
            diff = Time.timeSinceLevelLoad - starttime;
            float alpha = Mathf.Lerp(0.2f, 0.4f, diff / inserval);
            float move = Mathf.Lerp(0, 245, diff / inserval);
            SlideBG.color = new Color(0,0,0, alpha);
            Vector3 pos = SlideBG.transform.localPosition;
            pos.x = move;
            SlideBG.transform.localPosition = pos;

            yield return 0;
        }
        starttime = Time.timeSinceLevelLoad;
        diff = Time.timeSinceLevelLoad - starttime;
        inserval = 0.3f;
        while (diff <= inserval) {
            diff = Time.timeSinceLevelLoad - starttime;
            float fill = Mathf.Lerp(0, 1, diff / inserval);

            LineFill.fillAmount = fill;
            yield return 0;
        }
        
        starttime = Time.timeSinceLevelLoad;
        diff = Time.timeSinceLevelLoad - starttime;
        inserval = 0.5f;
        while (diff <= inserval) {
            diff = Time.timeSinceLevelLoad - starttime;
            float alpha = Mathf.Lerp(0, 1, diff / inserval);

            StName[No].color = new Color(1, 1, 1, alpha);
            yield return 0;
        }
        // The count comes from stbtn but stlabel is indexed by the same counter, so both arrays of
        // a SelectNames entry need the same length.
        int num = SelectNames[No].stbtn.Length;
        for (int Cnt = 0; Cnt < num; Cnt++) {
            starttime = Time.timeSinceLevelLoad;
            diff = Time.timeSinceLevelLoad - starttime;
            inserval = 0.2f;
            Vector3 pos = SelectNames[No].stlabel[Cnt].transform.localPosition;
            while (diff <= inserval) {
                diff = Time.timeSinceLevelLoad - starttime;
                pos.x = Mathf.Lerp(0, 30, diff / inserval);
                float alpha = Mathf.Lerp(0, 1, diff / inserval);

                SelectNames[No].stlabel[Cnt].transform.localPosition = pos;

                Color labelColor = SelectNames[No].stlabel[Cnt].color;
                SelectNames[No].stlabel[Cnt].color = new Color(labelColor.r, labelColor.g,labelColor.b,alpha);
                yield return 0;
            }
            starttime = Time.timeSinceLevelLoad;
            diff = Time.timeSinceLevelLoad - starttime;
            inserval = 0.2f;
            while (diff <= inserval) {
                diff = Time.timeSinceLevelLoad - starttime;
                float fill = Mathf.Lerp(0, 1, diff / inserval);

                SelectNames[No].stbtn[Cnt].fillAmount = fill;
                yield return 0;
            }
            // A button becomes clickable only if its red channel is exactly 1, so a tinted button
            // stays locked.
            if (SelectNames[No].stbtn[Cnt].color.r == 1) {
                SelectNames[No].stbtn[Cnt].collider2D.enabled = true;
            }
        }
        starttime = Time.timeSinceLevelLoad;
        diff = Time.timeSinceLevelLoad - starttime;
        inserval = 0.5f;
        while (diff <= inserval) {
            diff = Time.timeSinceLevelLoad - starttime;
            float alpha = Mathf.Lerp(0, 1, diff / inserval);

            CloseBtn.color = new Color(1, 1, 1, alpha);
            yield return 0;
        }
        // The close collider turns on only after the whole reveal, so StageUnDisp cannot be
        // triggered through it partway through.
        CloseBtn.collider2D.enabled = true;
    }
    public void StageUnDisp() {
       
            AudioController.Play("ボタン");
            StartCoroutine(BtnAnimeStop(SelectNo));
            StartCoroutine(SlideUnMove(SelectNo));
       
    }
    /// <summary>
    /// Reverses the panel in one 0.5 s pass: colliders go off first, then the line, close button,
    /// name, background and each sub-stage label and button fade or move back together.
    /// </summary>
    IEnumerator SlideUnMove(int No) {
        CloseBtn.collider2D.enabled = false;
        for (int Cnt = 0; Cnt < SelectNames[No].stlabel.Length; Cnt++) {
            SelectNames[No].stbtn[Cnt].collider2D.enabled = false;
        }
        float starttime = Time.timeSinceLevelLoad;
        float diff = Time.timeSinceLevelLoad - starttime;
        float inserval = 0.5f;
        Vector3[] defalutpos = new Vector3[SelectNames[No].stlabel.Length];
        while (diff <= inserval) {
            diff = Time.timeSinceLevelLoad - starttime;
            float alpha = Mathf.Lerp(1.0f, 0, diff / inserval);
            float alpha2 = Mathf.Lerp(0.4f,0, diff / inserval);
            float fill = Mathf.Lerp(1, 0, diff / inserval);
            float move = Mathf.Lerp(245, 0, diff / inserval);
            LineFill.fillAmount = fill;
            CloseBtn.color = new Color(1, 1, 1, alpha);
            StName[No].color = new Color(1,1,1,alpha);
            SlideBG.color = new Color(0,0,0,alpha2);
            Vector3 pos = SlideBG.transform.localPosition;
            pos.x = move;
            SlideBG.transform.localPosition = pos;
            for (int Cnt = 0; Cnt < SelectNames[No].stlabel.Length; Cnt++) {
                defalutpos[Cnt] = SelectNames[No].stlabel[Cnt].transform.localPosition;
                defalutpos[Cnt].x = Mathf.Lerp(50, 0, diff / inserval);
                Color labelColor = SelectNames[No].stlabel[Cnt].color;
                SelectNames[No].stlabel[Cnt].color = new Color(labelColor.r, labelColor.g, labelColor.b, alpha);
                SelectNames[No].stlabel[Cnt].transform.localPosition = defalutpos[Cnt];
                SelectNames[No].stbtn[Cnt].fillAmount = fill;
                yield return 0;
            }
            yield return 0;
        }
        SlideCollider.collider2D.enabled = false;
        SlideBG.enabled = false;
    }
    IEnumerator BtnAnimeStart(int No){
        // btnflg is checked at the start and after every frame, so once BtnAnimeStop clears it the
        // pulse ends within a frame.
        if (btnflg == false) {
            yield break;
        }
        yield return 0;
        float starttime = Time.timeSinceLevelLoad;
        float diff = Time.timeSinceLevelLoad - starttime;
        float inserval = 0.6f;
        // One pulse fades the chosen button from opaque to clear over 0.6 s and back over another
        // 0.6 s, then starts a fresh copy of this coroutine to repeat.
        while (diff <= inserval) {
            diff = Time.timeSinceLevelLoad - starttime;
            float alpha = Mathf.Lerp(1, 0, diff / inserval);
            StageBtn[No].color = new Color(1, 1, 1, alpha);
            if(btnflg == false){
                yield break;
            }
            yield return 0;
        }
        if(btnflg == false){
            yield break;
        }
        starttime = Time.timeSinceLevelLoad;
        diff = Time.timeSinceLevelLoad - starttime;
        while (diff <= inserval) {
            diff = Time.timeSinceLevelLoad - starttime;
            float alpha = Mathf.Lerp(0, 1, diff / inserval);
            StageBtn[No].color = new Color(1, 1, 1, alpha);
            if(btnflg == false){
                yield break;
            }
            yield return 0;
        }
        if(btnflg == false){
            yield break;
        }
        StartCoroutine(BtnAnimeStart(No));
    }
    IEnumerator BtnAnimeStop(int No) {
        // The running pulse checks btnflg each frame; the one-frame wait lets it exit before all
        // map buttons are re-enabled at 0.01 alpha.
        btnflg = false;
        StopCoroutine(BtnAnimeStart(No));
        yield return 0;
        for (int Cnt = 0; Cnt < StageBtn.Length; Cnt++) {
            StageBtn[Cnt].enabled = true;
            StageBtn[Cnt].collider2D.enabled = true;
            StageBtn[Cnt].color = new Color(1, 1, 1, 0.01f);
        }
    }
    public void SelectSecene(string SeceneName) {
        // ScreenFlg is never cleared here, so every later call is ignored once a scene change has
        // begun.
        if (!ScreenFlg) {
            AudioController.Play("ボタン");
            ScreenFlg = true;
            StartCoroutine(FeadIn(SeceneName));
        }
    }
    IEnumerator FeadIn(string SeceneName) {
        Fead.SetActive(true);
        float starttime = Time.timeSinceLevelLoad;
        float dif = Time.timeSinceLevelLoad - starttime;
        float interbal = 1.0f;
        while (dif <= interbal) {
            dif = Time.timeSinceLevelLoad - starttime;
            float alpha = Mathf.Lerp(0.0f, 1.0f, dif / interbal);
            FeadOutBG.SetColor(alpha);
            yield return 0;
        }
        // The level loads only after the 1 s fade to black has finished.
        Application.LoadLevel(SeceneName);
    }
    IEnumerator FeadOut() {
        Fead.SetActive(true);
        float starttime = Time.timeSinceLevelLoad;
        float dif = Time.timeSinceLevelLoad - starttime;
        float interbal = 1.0f;
        while (dif <= interbal) {
            dif = Time.timeSinceLevelLoad - starttime;
            float alpha = Mathf.Lerp(1.0f, 0.0f, dif / interbal);
            FeadOutBG.SetColor(alpha);
            yield return 0;
        }
        Fead.SetActive(false);
        // The map starts growing only after the fade overlay is hidden.
        StartCoroutine(MapBigAnimation());
    }
    IEnumerator MapBigAnimation() {
        float start_time = Time.timeSinceLevelLoad;
        float diff = Time.timeSinceLevelLoad - start_time;
        float interval = 0.4F;

        Vector3 targetsclale = Vector3.one;

        while (diff <= interval) {
            diff = Time.timeSinceLevelLoad - start_time;

            // Each frame the scale covers a growing fraction, up to about half, of its remaining
            // gap to 1, so the approach eases out; at diff 0.4 the ratio is 0.5 and a scale of 0.5
            // becomes 0.75.
            Map.transform.localScale = Vector3.Lerp(Map.transform.localScale, targetsclale, diff / interval / 2f);

            yield return 0;
        }
    }
}
