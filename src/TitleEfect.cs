/*
 * Loops an animated title backdrop: the bars fill, then two hexagons fill in turn, and after the
 * first pass a cycle waits 5 s, darkens the black overlay, switches to the next background image
 * and replays the fills while the overlay lightens again. Cnt is the index of the background on
 * show and wraps to 0 after the last one. AnimationFlg records that the cycle has started, so
 * later FirstAnime runs skip the bar fill and do not start a second cycle.
 */
using UnityEngine;
using System.Collections;

public class TitleEfect : MonoBehaviour {
    [SerializeField]
    private UISprite BlackBG;
    [SerializeField]
    private UI2DSprite[] BG;
    [SerializeField]
    private UI2DSprite[] Bar;
    [SerializeField]
    private UI2DSprite[] Hexagon;
    int Cnt;
    bool AnimationFlg;
    public void AnimationStart() {
        StartCoroutine(FirstAnime());
    }

    IEnumerator FirstAnime() {
        float starttime = Time.timeSinceLevelLoad;
        float diff = Time.timeSinceLevelLoad - starttime;
        float interbal = 0.5f;
            // The bars fill only on the first run; each later run refills just the hexagons.
            if (!AnimationFlg) {
                while (diff <= interbal) {
                    diff = Time.timeSinceLevelLoad - starttime;
                    float fill = Mathf.Lerp(0, 1, diff / interbal);

                    Bar[0].fillAmount = fill;
                    Bar[1].fillAmount = fill;
                    yield return 0;
                }
            }
        starttime = Time.timeSinceLevelLoad;
        diff = Time.timeSinceLevelLoad - starttime;
        while (diff <= interbal) {
            diff = Time.timeSinceLevelLoad - starttime;
            float fill = Mathf.Lerp(0, 1, diff / interbal);

            Hexagon[0].fillAmount = fill;
            yield return 0;
        }
        starttime = Time.timeSinceLevelLoad;
        diff = Time.timeSinceLevelLoad - starttime;
        while (diff <= interbal) {
            diff = Time.timeSinceLevelLoad - starttime;
            float fill = Mathf.Lerp(0, 1, diff / interbal);

            Hexagon[1].fillAmount = fill;
            yield return 0;
        }
        if (!AnimationFlg) {
            AnimationFlg = true;
            StartCoroutine(Fead(Cnt));
        }
        
    }
    IEnumerator Fead(int No) {
        yield return new WaitForSeconds(5.0f);
        float starttime = Time.timeSinceLevelLoad;
        float diff = Time.timeSinceLevelLoad - starttime;
        float interbal = 1.0f;
            while (diff <= interbal) {
                diff = Time.timeSinceLevelLoad - starttime;
                float alpha = Mathf.Lerp(0.7f, 1.0f, diff / interbal);
                BlackBG.color = new Color(0.0f,0.0f,0.0f,alpha);
                yield return 0;
            }
            for (int Cnt2 = 0; Cnt2 < BG.Length; Cnt2++) {
                BG[Cnt2].enabled = false;
            }
            // With three backgrounds Cnt steps 0, 1, 2, 0, and only that one background stays
            // enabled.
            Cnt++;
            if (Cnt == BG.Length) {
                Cnt = 0;
            }
            BG[Cnt].enabled = true;
            // The refill starts at once, so it runs alongside the 0.5 s lightening below.
            StartCoroutine(FirstAnime());
            starttime = Time.timeSinceLevelLoad;
            diff = Time.timeSinceLevelLoad - starttime;
            interbal = 0.5f;
            while (diff <= interbal) {
                diff = Time.timeSinceLevelLoad - starttime;
                float alpha = Mathf.Lerp(1.0f, 0.7f, diff / interbal);
                BlackBG.color = new Color(0.0f, 0.0f, 0.0f, alpha);
                yield return 0;
            }
            // Each cycle starts the next, so the loop keeps going until the object or its
            // coroutines stop.
            StartCoroutine(Fead(Cnt));

    }
}
