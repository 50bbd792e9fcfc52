/*
 * Checks the stage select scene against saved progress in one pass: locks and clear marks, lit
 * rows, a map place that slides its rows open and folds them, and a stage button that loads its
 * scene once. Row, Lit and Open read the five stage rows, where row i is stage i+1, as StBtn1
 * loads st2. Press asserts that a button's collider is on before calling its method.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class StageSelectTests
{
    static UI2DSprite Row(int i) { return Scenes.Find<UI2DSprite>("StBtn" + i); }

    /// <summary>
    /// A row counts as lit when its sprite's red channel is a full 1.
    /// </summary>
    static bool[] Lit() { return Enumerable.Range(0, 5).Select(i => Row(i).color.r == 1).ToArray(); }

    static bool[] Open() { return Enumerable.Range(0, 5).Select(i => Row(i).collider2D.enabled).ToArray(); }

    static UISprite Mark(string stage, string mark) { return GameObject.Find(stage).transform.FindChild(mark).GetComponent<UISprite>(); }

    // An NGUI button: the host calls its method only while its object is active and its collider enabled.
    static void Press(string button, Action click)
    {
        Assert.True(GameObject.Find(button).collider2D.enabled);
        click();
    }

    [Fact]
    public void SavedProgressLightsStagesMapPanelOpensFoldsAndStageLoadsOnce()
    {
        // A fresh temp file for prefs, followed by DeleteAll, keeps saves from earlier tests out;
        // the "st2" builder only counts loads.
        Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", Path.GetTempFileName());
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetInt("ClearStageNo", 2);
        PlayerPrefs.SetString("ClearStage_2", "clear");
        Engine.Errors.Clear();
        var loads = 0;
        Engine.Register("StageSelect", Scenes.StageSelect);
        Engine.Register("st2", () => loads++);
        Engine.Load("StageSelect");
        // With ClearStageNo 2 the next stage, st3, is open and has no rock, while st4 keeps its
        // rock; only the cleared st2 shows its Clear mark.
        Assert.True(GameObject.Find("st3").collider2D.enabled);
        Assert.False(Mark("st3", "Rock").enabled);
        Assert.False(GameObject.Find("st4").collider2D.enabled);
        Assert.True(Mark("st4", "Rock").enabled);
        Assert.True(Mark("st2", "Clear").enabled);
        Assert.False(Mark("st3", "Clear").enabled);

        Engine.Run(1.2f);
        // After 1.2 s rows 0 to 2 (stages 1 to 3) are lit: the cleared stages plus the next one.
        Assert.Equal(new[] { true, true, true, false, false }, Lit());
        var place = Scenes.Find<PlaceChange>("Place0");
        place.Disp();
        Assert.NotNull(place.GetComponent<UI2DSprite>().sprite2D);

        var select = Scenes.Find<StageSelect>("StageSelect");
        Press("Map0", () => select.StageChoice("Map0"));
        Engine.Run(0.3f);
        // At 0.3 s Map0 is mid-fade, and Map1 is hidden and can't be tapped.
        Assert.InRange(Scenes.Find<UI2DSprite>("Map0").color.a, 0.05f, 0.95f);
        Assert.False(Scenes.Find<UI2DSprite>("Map1").enabled);
        Assert.False(GameObject.Find("Map1").collider2D.enabled);
        Engine.Run(1.7f);
        // Rows fill one after another and open only when full: at 2 s row 0 is full and open while
        // row 2 is empty. By 5 s rows 0 to 2 are open, locked rows 3 and 4 stay shut even though
        // row 4 is filled, and CloseBtn works.
        Assert.Equal(1f, Row(0).fillAmount);
        Assert.Equal(0f, Row(2).fillAmount);
        Assert.Equal(new[] { true, false, false, false, false }, Open());
        Engine.Run(3f);
        Assert.Equal(new[] { true, true, true, false, false }, Open());
        Assert.True(Row(4).fillAmount == 1 && GameObject.Find("CloseBtn").collider2D.enabled);

        // Folding hides the slide and its collider, shuts the rows, empties their fill and brings
        // Map1 back.
        Press("CloseBtn", select.StageUnDisp);
        Engine.Run(1.5f);
        Assert.False(Scenes.Find<UISprite>("SlideBG").enabled || GameObject.Find("SlideCollider").collider2D.enabled);
        Assert.Equal(new[] { false, false, false, false, false }, Open());
        Assert.Equal(0f, Row(0).fillAmount);
        Assert.True(Scenes.Find<UI2DSprite>("Map1").enabled && GameObject.Find("Map1").collider2D.enabled);

        Press("Map0", () => select.StageChoice("Map0"));
        Engine.Run(5f);
        var sounds = AudioController.Log.Count;
        // A second press one frame later is ignored: the scene loads once and only one sound is
        // added.
        Press("StBtn1", () => select.SelectSecene("st2"));
        Engine.Step();
        Press("StBtn1", () => select.SelectSecene("st2"));
        Engine.Run(0.5f);
        Assert.InRange(Scenes.Find<UISprite>("FeadOutBG").color.a, 0.3f, 0.7f);
        Engine.Run(1.5f);
        Assert.Equal("st2", Application.loadedLevelName);
        Assert.Equal(1, loads);
        Assert.Equal(sounds + 1, AudioController.Log.Count);

        // With no saved progress only stage 1 is lit, and st2 shows its rock.
        PlayerPrefs.DeleteAll();
        Engine.Load("StageSelect");
        Engine.Step();
        Assert.Equal(new[] { true, false, false, false, false }, Lit());
        Assert.True(Mark("st2", "Rock").enabled);
        Assert.Empty(Engine.Errors);
    }
}
