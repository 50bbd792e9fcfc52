/*
 * Runs the title screen: it shows the bottom banner, fades in from black over 0.25 s, then starts
 * the title effect and shows the package view when that view allows it. Each of the two buttons
 * plays its own animation and fades to black over 1 s before loading its scene, and ScreenFlg, set
 * inside FeadIn, makes the first press win.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Title : MonoBehaviour {
    [SerializeField]
    private ActPackage actpackage;
    private InstallCheckPlugin ic;
    private string url;
    bool ScreenFlg;
    [SerializeField]
    private TitleEfect effect;
    [SerializeField]
    private UISprite FeadOutBG;
    [SerializeField]
    private GameObject[] Btn;
    [SerializeField]
    private Animation BtnAnime;

    IEnumerator Start() {

        if (Singleton<AdManager>.Instance != null)
        {
            Singleton<AdManager>.Instance.BannerShow("下段バナー");
        }
        yield return StartCoroutine(FeadOut());
        effect.AnimationStart();
        // The package view appears only after the fade-in and the effect start, and only when
        // EnableDisplay returns true.
        if (actpackage.EnableDisplay())
            actpackage.Display();
    }
    public void AnswerCheck() {
    }

    public void GoStage() {
        if (ScreenFlg) return;
        AudioController.Play("ボタン");
        Btn[0].SetActive(false);
        BtnAnime.Play("StartBtn");
        StartCoroutine(FeadIn("st1"));
    }

    public void GoStageSelect() {
        if (ScreenFlg) return;
        AudioController.Play("ボタン");
        Btn[1].SetActive(false);
        BtnAnime.Play("SelectBtn");
        StartCoroutine(FeadIn("StageSelect"));
    }

    IEnumerator FeadIn(string SeceneName) {
        // ScreenFlg is set as soon as this coroutine starts, so the guards in GoStage and
        // GoStageSelect block any later press.
        if (ScreenFlg) {
            yield break;
        }
        ScreenFlg = true;
        FeadOutBG.SetActive(true);
        float starttime = Time.timeSinceLevelLoad;
        float dif = Time.timeSinceLevelLoad - starttime;
        float interbal = 1.0f;
        while (dif <= interbal) {
            dif = Time.timeSinceLevelLoad - starttime;
            float alpha = Mathf.Lerp(0.0f, 1.0f, dif / interbal);
            FeadOutBG.SetColor(alpha);
            yield return 0;
        }
        Application.LoadLevel(SeceneName);
    }
    IEnumerator FeadOut() {
        float starttime = Time.timeSinceLevelLoad;
        float dif = Time.timeSinceLevelLoad - starttime;
        float interbal = 0.25f;
        while (dif <= interbal) {
            dif = Time.timeSinceLevelLoad - starttime;
            float alpha = Mathf.Lerp(1.0f, 0.0f, dif / interbal);
            FeadOutBG.SetColor(alpha);
            yield return 0;
        }
        // The overlay is deactivated once it is clear, and FeadIn reactivates it before fading
        // back to black.
        FeadOutBG.SetActive(false);
        yield return 0;
    }
}
