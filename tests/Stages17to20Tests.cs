/*
 * Plays stages 17 to 20 from saved prefs to their clear or ending, checking that each stage shows
 * the saved switch board lever and five radio dials and saves them again. Load adds the lever,
 * radio and diary objects all four stages share to each stage's layout. Saved writes the prefs
 * string, and Cleared checks the clear together with the saved values. Stage 20 is reloaded three
 * times with different saved values to show when its radio talk opens and which ending follows.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Stages 17 to 20 played from the start fade to their clear; each reads the lever and radio dials the stage before saved.</summary>
public class Stages17to20Tests
{
    /// <summary>The kit's stage scene plus the stage's own, with what stages 17 to 20 all hold: the diary's item view,
    /// the switch board lever and the radio (views "SwichBoard1" and "Ragio", more of the radio in radio), and the saved prefs.</summary>
    static void Load<T>(int n, string rooms, string views, string items, string fields, string prefs, System.Action build,
        string radio = "") where T : GM_Base
    {
        // The radio string is appended directly after RagioBtn9 with no separator, so it must
        // start with a space, as stage 20's " Mic" does.
        Kit.Load<T>(n, rooms, views + "; SwichBoard1: Lever0 Lever1; Ragio: " + Kit.Names("RagioBtn", 10, " ") + radio,
            "item_diary_s: Diary0 Diary1; " + items, fields + "; DiaryObj=Diary0,Diary1; LeverObj=Lever0,Lever1; " +
            "RadioDisplayObj=RadioDisplay0,RadioDisplay1; RadioMicLamp=MicLamp0,MicLamp1; SwicthLamp=SwicthLamp0,SwicthLamp1; " +
            "RadioBtn=" + Kit.Names("RagioBtn", 10) + "; RagioNumber=" + Kit.Names("RagioNumber", 5) + "; Lamp=Lamp0,Lamp1", prefs, build);
    }

    /// <summary>What the stage before saved: the lever and the five radio dials.</summary>
    static string Saved(string lever, string dials)
    {
        // Each character of dials is one dial, so only single digits fit: Saved("false", "51829")
        // gives "leverflg=false; RadioSolveCnt_0=5; RadioSolveCnt_1=1; RadioSolveCnt_2=8;
        // RadioSolveCnt_3=2; RadioSolveCnt_4=9".
        return "leverflg=" + lever + string.Concat(dials.Select((d, i) => "; RadioSolveCnt_" + i + "=" + d));
    }

    static string Dials() { return string.Concat(Enumerable.Range(0, 5).Select(i => Kit.Get<tk2dSprite>("RagioNumber" + i).spriteName)); }

    /// <summary>
    /// A dial missing from prefs shows up as -1 in the string, so it can't pass for a saved digit.
    /// </summary>
    static string SavedDials() { return string.Concat(Enumerable.Range(0, 5).Select(i => PlayerPrefs.GetInt("RadioSolveCnt_" + i, -1))); }

    static bool Shown(string name) { return Kit.Obj(name).activeSelf; }

    /// <summary>Taps a keypad or dial button, waiting out its lockout after each tap.</summary>
    static void Taps(string button, int times = 1)
    {
        for (int i = 0; i < times; i++)
        {
            Kit.Tap(button);
            Kit.Run(0.2f);
        }
    }

    /// <summary>Nests the children under a holder in the view that starts hidden, as the scene has them.</summary>
    static void Nest(string holder, string view, string children)
    {
        Kit.Obj(holder).transform.parent = Kit.View(view).transform;
        // Children are split on single spaces and parented before the holder is hidden, so they
        // start hidden with it.
        foreach (var child in children.Split(' ')) Kit.Obj(child).transform.parent = Kit.Obj(holder).transform;
        Kit.Obj(holder).SetActive(false);
    }

    static void Cleared(string lever, string dials)
    {
        // 1.2 s lets the clear and its saves finish before the lever, the dials and the error log
        // are checked.
        Kit.Run(1.2f);
        Assert.True(Kit.Cleared);
        Assert.Equal(lever, PlayerPrefs.GetString("leverflg"));
        Assert.Equal(dials, SavedDials());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Stage17RestoresThePropellerWithItsCode()
    {
        Load<GM_St17>(17, "BG8: Item0", "Shelf0: Item1 Item2", "item_propeller_01_s: Propeller TenkeyBtn0 TenkeyBtn1 TenkeyBtn2 TenkeyOkBtn",
            "Item=Item0,Item1,Item2; PropellerObj=Propeller,PropellerFixed; TenkeyBtn=TenkeyBtn0,TenkeyBtn1,TenkeyBtn2",
            Saved("false", "51829"), () =>
            {
                Nest("PropellerTenkeyObj", "item_propeller_01_s", "TenkeyBtn0 TenkeyBtn1 TenkeyBtn2 TenkeyOkBtn");
                Kit.Get<SpriteRenderer>("PropellerFixed").enabled = false;
            });
        // A saved lever of false shows Lever0 and RadioDisplay1, and the dials show 51829.
        Assert.True(Shown("Lever0") && !Shown("Lever1") && Shown("RadioDisplay1"));
        Assert.Equal("51829", Dials());
        Kit.Read(206, 207, 208, 209, 210);
        Kit.Tap("Shelf0");
        Kit.Tap("Item2");
        Kit.Read(212);
        Kit.CloseView();
        var slot = Kit.SlotOf("item_propeller_01_s");
        Kit.Slot(slot);
        Kit.Slot(slot);
        Kit.Tap("Propeller");
        foreach (var digit in "2011") Taps("TenkeyBtn" + digit);
        Kit.Tap("TenkeyOkBtn");
        Kit.Read(262);
        Kit.Slot(slot);
        Kit.Tap("Propeller");
        foreach (var digit in "2010") Taps("TenkeyBtn" + digit);
        Kit.Tap("TenkeyOkBtn");
        Assert.True(Shown("Lamp1"));
        Kit.Run(1.6f);
        Assert.True(Kit.Get<SpriteRenderer>("PropellerFixed").enabled);
        Kit.Read(213);
        Cleared("false", "51829");
    }

    [Fact]
    public void Stage18OpensTheShelfBoxAndTheBag()
    {
        Load<GM_St18>(18, "", "Shelf0: Item0 Item3; SokoShelf: SokoShelfBox BagClose Item1 Item2; SokoShelfBox: " +
            Kit.Names("TenkeyBtn", 4, " ") + " TenkeyOkBtn", "item_book_18_01_s: Book0 Book1",
            "Item=Item0,Item1,Item2,Item3; BagObj=Bag0,Bag1; SokoShelfBoxObj=SokoShelfBox; TenkeyBtn=" + Kit.Names("TenkeyBtn", 4),
            Saved("false", "51829"), () =>
            {
                Nest("SokoShelfBoxOpenObj", "SokoShelf", "Item1");
                Kit.Get<SpriteRenderer>("Item2").enabled = Kit.Obj("Item2").collider2D.enabled = false;
            });
        Kit.Read(214, 215);
        Kit.Tap("SwichBoard1");
        Kit.Tap("Lever0");
        Kit.Read(194);
        Kit.Tap("Ragio");
        Taps("RagioBtn9");
        Kit.CloseView();
        Assert.Equal("51828", Dials());
        Kit.Tap("SokoShelf");
        Kit.Tap("SokoShelfBox");
        // Button 0 six times, button 1 once and button 3 six times open the box 1.1 s after OK.
        foreach (var (dial, turns) in new[] { (0, 6), (1, 1), (3, 6) }) Taps("TenkeyBtn" + dial, turns);
        Kit.Tap("TenkeyOkBtn");
        Kit.Run(1.1f);
        Assert.True(Shown("SokoShelfBoxOpenObj"));
        Kit.Tap("Item1");
        Kit.Read(180);
        Kit.Tap("BagClose");
        Kit.Read(216);
        Kit.Tap("SokoShelf");
        Kit.Select("item_key_01_s");
        Kit.Tap("BagClose");
        Assert.True(Shown("Bag1"));
        Kit.Tap("Item2");
        Kit.Read(217);
        Cleared("true", "51828");
    }

    [Fact]
    public void Stage19OpensTheManholeAndReadsTheSeaMap()
    {
        Load<GM_St19>(19, "BG8: Item1", "Shelf0: Item0; Manhole: ManholeTenkey Item2 Bottle0 Bottle1 Item3; ManholeTenkey: " +
            Kit.Names("TenkeyBtn", 6, " ") + " TenkeyOkBtn", "item_bottle_s: SeaMap",
            "Item=Item0,Item1,Item2,Item3; ManholeTenkeyObj=ManholeTenkey; TenkeyBtn=" + Kit.Names("TenkeyBtn", 6) +
            "; Number=Number0,Number1,Number2; BottleObj=Bottle0,Bottle1; SeMapObjs=SeaMap0,SeaMap1",
            Saved("true", "51828"), () => Kit.Obj("Item2").collider2D.enabled = Kit.Obj("Item3").collider2D.enabled = false);
        // A saved lever of true shows the other pieces: Lever1 and RadioDisplay0.
        Assert.True(!Shown("Lever0") && Shown("Lever1") && Shown("RadioDisplay0"));
        Kit.Read(218, 219, 220);
        Kit.Tap("Manhole");
        Kit.Tap("ManholeTenkey");
        Taps("TenkeyBtn0", 2);
        Taps("TenkeyBtn4", 5);
        Kit.Tap("TenkeyOkBtn");
        // Two taps on button 0 and five on button 4 make the first two Number sprites read "se",
        // which opens the manhole.
        Assert.Equal("se", Kit.Get<tk2dSprite>("Number0").spriteName + Kit.Get<tk2dSprite>("Number1").spriteName);
        Assert.True(Shown("Lamp1"));
        Kit.Run(2.2f);
        Kit.Tap("Item2");
        Kit.Read(221);
        Kit.Tap("Bottle0");
        Kit.Read(222);
        Kit.Tap("Manhole");
        Kit.Select("item_glove_s");
        Kit.Tap("Bottle0");
        Kit.Tap("Bottle1");
        Kit.Tap("Item3");
        Kit.Read(223);
        var slot = Kit.SlotOf("item_bottle_s");
        Kit.Slot(slot);
        Kit.Slot(slot);
        Kit.Tap("SeaMap");
        Assert.True(Shown("SeaMap0"));
        Kit.Read(224);
        Cleared("true", "51828");
    }

    /// <summary>
    /// Each call loads the same layout, and only the saved values differ. Item3 starts untappable,
    /// the radio talk and the second mic lamp start hidden, and Mic is added to the Ragio view.
    /// </summary>
    static void Load20(string saved)
    {
        Load<GM_St20>(20, "BG8: Item0 Item4 Crack0 Crack1", "Shelf0: Item1 Item2 TramHint CrackUp0 CrackUp1; Manhole: ManholeTenkey Item3; " +
            "ManholeTenkey: " + Kit.Names("TenkeyBtn", 6, " ") + " TenkeyOkBtn", "item_metal_01_s: Metal0; item_metal_02_s: Metal1",
            "Item=Item0,Item1,Item2,Item3,Item4; ManholeTenkeyObj=ManholeTenkey; TenkeyBtn=" + Kit.Names("TenkeyBtn", 6) +
            "; Number=Number0,Number1,Number2", saved, () =>
            {
                Kit.Obj("Item3").collider2D.enabled = false;
                Kit.Obj("RadioObj").SetActive(false);
                Kit.Obj("MicLamp1").SetActive(false);
            }, " Mic");
        Kit.Read(225, 226);
    }

    /// <summary>Opens the manhole (after one wrong code), takes the boat key and closes its line: Result loads with the ending saved.</summary>
    static void Escape(string ending)
    {
        Kit.Tap("Manhole");
        Kit.Tap("ManholeTenkey");
        Kit.Tap("TenkeyOkBtn");
        Kit.Read(262);
        Kit.Tap("ManholeTenkey");
        // One tap on button 0, two on button 4 and three on button 2 open the manhole 2.2 s after
        // OK.
        Taps("TenkeyBtn0");
        Taps("TenkeyBtn4", 2);
        Taps("TenkeyBtn2", 3);
        Kit.Tap("TenkeyOkBtn");
        Kit.Run(2.2f);
        Kit.Tap("Item3");
        Kit.Read(232);
        Kit.Run(1.2f);
        Assert.Equal("Result", Application.loadedLevelName);
        // AllClear holds the ending's name, and ClearStageNo reaches 20.
        Assert.Equal(ending, PlayerPrefs.GetString("AllClear"));
        Assert.Equal(20, PlayerPrefs.GetInt("ClearStageNo", 0));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Stage20EndsBadWithoutTheRadioTalkAndWellAfterIt()
    {
        // Lever true with dials 51828, what stages 18 and 19 save in these tests, gives the Bad
        // ending without any radio talk.
        Load20(Saved("true", "51828"));
        Escape("Bad");

        Load20(Saved("false", "51828"));
        // With the lever false, tapping Mic after one RagioBtn4 tap opens nothing while MicLamp1
        // is off. Pulling Lever0 lights the lamp, Mic then opens the 24-line talk from 235 to 258,
        // and the ending is True.
        Kit.Tap("Ragio");
        Taps("RagioBtn4");
        Kit.Tap("Mic");
        Assert.False(Shown("RadioObj"));
        Kit.CloseView();
        Kit.Tap("SwichBoard1");
        Kit.Tap("Lever0");
        Kit.Read(194);
        Assert.True(Shown("MicLamp1"));
        Kit.Tap("Ragio");
        Kit.Tap("Mic");
        Assert.True(Shown("RadioObj"));
        Kit.Read(Enumerable.Range(235, 24).ToArray());
        Assert.False(Shown("RadioObj"));
        Escape("True");

        // With lever true and dials 51829 saved, the mic opens the talk straight away.
        Load20(Saved("true", "51829"));
        Kit.Tap("Ragio");
        Kit.Tap("Mic");
        Assert.True(Shown("RadioObj"));
    }
}
