/*
 * Plays stages 5 to 8 from the start fade to Kit.Clears(1.2f) through the test kit. A local Load
 * places the diary's cover and first page in every stage's item views and hides the page before
 * the stage's own build runs. Short helpers turn colliders off, hide sprite renderers, reparent
 * objects, repeat taps, dial keypads with a 0.2 s wait after each key, and page through the diary.
 * Each test then taps, waits and reads lines in an order the stage accepts, asserting on
 * renderers, colliders, slots and active flags along the way.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>Stages 5 to 8, each played from the start fade to its clear, with one harmless mistake.</summary>
public class Stages5to8Tests
{
    /// <summary>Loads the stage; its diary view holds the cover Diary0 and the first page Diary1, hidden under it.</summary>
    static T Load<T>(int n, string rooms, string views, string items, string fields, Action build) where T : GM_Base
    {
        // The diary entry is put ahead of the stage's items, and Diary1 is hidden before the
        // stage's build, so that build sees the page already inactive.
        return Kit.Load<T>(n, rooms, views, "item_diary_s: Diary0 Diary1; " + items, fields, build: () =>
        {
            Kit.Obj("Diary1").SetActive(false);
            build();
        });
    }

    static void Off(params string[] names)
    {
        // Disables only the Collider2D; the object stays active and visible.
        foreach (var name in names) Kit.Obj(name).GetComponent<Collider2D>().enabled = false;
    }

    static void Hide(params string[] names)
    {
        // Disables only the SpriteRenderer; the object stays active.
        foreach (var name in names) Kit.Get<SpriteRenderer>(name).enabled = false;
    }

    static void Under(GameObject parent, params string[] names)
    {
        // Unity's parent setter keeps each object's world position, so the object only changes
        // owner and does not move.
        foreach (var name in names) Kit.Obj(name).transform.parent = parent.transform;
    }

    static void Tap(string name, int times = 1)
    {
        // With times 0 or less, nothing is tapped.
        for (int i = 0; i < times; i++) Kit.Tap(name);
    }

    static void Taps(params string[] names)
    {
        foreach (var name in names) Kit.Tap(name);
    }

    /// <summary>Keypad taps of TenkeyBtn0..7, each after the keypad's lock has let go.</summary>
    static void Dial(string keys)
    {
        // Keys are split on single spaces, so "4 4 1" presses TenkeyBtn4, TenkeyBtn4 and
        // TenkeyBtn1.
        foreach (var key in keys.Split(' ')) { Kit.Tap("TenkeyBtn" + key); Kit.Run(0.2f); }
    }

    /// <summary>Turns the diary's page and closes the page with its Close button, the only way out.</summary>
    static void ReadDiary()
    {
        Taps("Diary0", "Diary1");
        Kit.CloseDiary();
    }

    [Fact]
    public void Stage5ReadsTheDiaryShowsTheColoursSetsTheWatchAndClears()
    {
        Load<GM_St5>(5, "BG3: Fence Door Rock Item0 Item1", "Shelf0: Item2", "item_sketchbook_s: SketchBook0 SketchBook1 Page_fb; item_watch_s: Watch0 Watch1 Circle0 Circle1 Circle2",
            "FenceAnime=Fence; DiaryObj=Diary0,Diary1; Item=Item0,Item1,Item2; SketchBookObj=SketchBook0,SketchBook1; " +
            "PageObj=Page0,Page1,Page_fb,Page3; WatchObj=Watch0,Watch1; CircleObj=Circle0,Circle1,Circle2",
            () => { Off("Page_fb"); Hide("Page3", "ClearLogo"); Kit.Obj("ArmObj").SetActive(false); });
        // The diary view is already open at the start, and its item close button cannot be
        // pressed.
        Assert.True(Kit.View("item_diary_s").activeSelf);
        Assert.False(Kit.Pressable("UpItemCloseBtn"));
        ReadDiary();
        Kit.Run(0.5f);
        Assert.True(Kit.Obj("ArmObj").activeSelf);
        Kit.Read(61, 62, 63, 64, 65, 66, 67, 68);
        Kit.Run(0.4f);
        Assert.False(Kit.Obj("ArmObj").activeSelf);

        Kit.Tap("Curtain0");
        // Curtain0 only has to start some clip on PictureAnim.
        Assert.NotNull(Kit.Get<Animation>("PictureAnim").playing);
        Kit.Tap("Item0");
        Kit.Read(71);
        Kit.Tap("Item1");
        Kit.Read(69);
        Taps("Shelf0", "Item2");
        Kit.Read(72);
        Kit.CloseView();

        Kit.Enlarge("item_sketchbook_s");
        Taps("SketchBook0", "SketchBook1");
        Kit.Run(0.8f);
        Kit.Read(70);
        Kit.Select("item_sketchbook_s");
        Taps("SketchBook0", "Page_fb");
        // With the sketchbook itself selected, Page_fb leaves Page3 hidden; with item_picture_02_s
        // selected, Page3 is shown.
        Assert.False(Kit.Get<SpriteRenderer>("Page3").enabled);
        Kit.Select("item_picture_02_s");
        Kit.Tap("Page_fb");
        Assert.True(Kit.Get<SpriteRenderer>("Page3").enabled);
        Kit.CloseItem();

        Kit.Enlarge("item_watch_s");
        Kit.Tap("Watch0");
        // Circle0 is tapped once, Circle1 five times and Circle2 three times, and 3 s later
        // ClearLogo's renderer is on.
        Tap("Circle0");
        Tap("Circle1", 5);
        Tap("Circle2", 3);
        Kit.Run(3f);
        Assert.True(Kit.Get<SpriteRenderer>("ClearLogo").enabled);
        Kit.Read(73, 74);
        Kit.Clears(1.2f);
    }

    [Fact]
    public void Stage6OpensTheBottlePoursItOnTheChartOpensTheDrawerAndClears()
    {
        Load<GM_St6>(6, "BG5: Fence Door Rock Item0", "Shelf0: Item1 Item2; Shelf1: DrawerTenkey Drawer0 DrawerUp0 Item3 Item4; " +
            "DrawerTenkey: TenkeyBtn0 TenkeyBtn1 TenkeyBtn2 TenkeyBtn3 TenkeyBtn4 TenkeyBtn5 TenkeyBtn6 TenkeyBtn7 TenkeyOkBtn",
            "item_green_bottle_s: GreenBottleCap; item_karte_01_s: Karute0",
            "FenceAnime=Fence; DiaryObj=Diary0,Diary1; Item=Item0,Item1,Item2,Item3,Item4; GreenBottleCapObj=GreenBottleCap; " +
            "TenkeyBtn=TenkeyBtn0,TenkeyBtn1,TenkeyBtn2,TenkeyBtn3,TenkeyBtn4,TenkeyBtn5,TenkeyBtn6,TenkeyBtn7; " +
            "Number=Digit0,Digit1,Digit2,Digit3; Lamp=Lamp0,Lamp1; Shelf1DrawerObj=Drawer0; DrawerTenkeyObj=DrawerTenkey",
            () => Under(Kit.Obj("DrawerUp0"), "Item3", "Item4"));
        Kit.Read(75, 76);
        Kit.Tap("Item0");
        Kit.Read(77);
        Kit.Enlarge("item_green_bottle_s");
        Kit.Tap("GreenBottleCap");
        Kit.Read(80);
        Taps("Shelf0", "Item1");
        Kit.Read(78);
        Kit.Tap("Item2");
        Kit.Read(79);
        Kit.CloseView();

        Kit.Select("item_green_bottle_s");
        Kit.Select("item_metz_s");
        Kit.Tap("GreenBottleCap");
        Kit.Read(82);
        Kit.Enlarge("item_karte_01_s");
        Kit.Select("item_green_bottle_s");
        Kit.Tap("Karute0");
        Kit.Run(1.2f);
        // Pouring the bottle on the chart puts item_karte_02_s in slot 0 after 1.2 s.
        Assert.Equal(0, Kit.SlotOf("item_karte_02_s"));
        Kit.Read(83);

        Taps("Shelf1", "DrawerTenkey");
        // Eight key presses, after which the third digit must show the sprite named "7".
        Dial("4 4 1 6 6 6 3 3");
        Assert.Equal("7", Kit.Get<tk2dSprite>("Digit2").spriteName);
        Kit.Tap("TenkeyOkBtn");
        Kit.Run(1.2f);
        Assert.True(Kit.Obj("DrawerUp0").activeSelf);
        Kit.Tap("Item3");
        Kit.Read(84);
        Taps("Shelf1", "Item4");
        Kit.Read(85, 86);
        Kit.Clears(1.2f);
    }

    [Fact]
    public void Stage7FindsTheMemoOpensTheWoodBoxGluesTheHandleOnTheDeskAndClears()
    {
        Load<GM_St7>(7, "BG3: Fence Door Rock Item0", "Shelf2: ShelfSlider Item1; Shelf3: WoodBox; " +
            "WoodBox: WoodBoxTenkey WoodBoxUp Item2; WoodBoxTenkey: TenkeyBtn0 TenkeyBtn1 TenkeyBtn2 TenkeyBtn3 TenkeyOkBtn; " +
            "Desk: DeskUp0 DeskUp1 DeskUp2 DeskUpCollider0 DeskUpCollider1 DeskHundleCollider Item3",
            "item_desk_hundle_s: Bond0 Bond1",
            "FenceAnime=Fence; DiaryObj=Diary0,Diary1; Item=Item0,Item1,Item2,Item3; WoodBoxTenkeyObj=WoodBoxTenkey; " +
            "WoodBoxUpObj=WoodBoxUp; TenkeyBtn=TenkeyBtn0,TenkeyBtn1,TenkeyBtn2,TenkeyBtn3; Number=Digit0,Digit1,Digit2,Digit3; " +
            "Lamp=Lamp0,Lamp1; BondObj=Bond0,Bond1; DeskHundleColliderObj=DeskHundleCollider; DeskHundleObj=DeskHundle",
            () =>
            {
                // Item1, Item3 and DeskUpCollider0 start untappable, the bonds and the handle
                // start invisible, and Item2 sits inside WoodBoxUp, which starts inactive.
                Off("Item1", "Item3", "DeskUpCollider0");
                Hide("Bond0", "Bond1", "DeskHundle");
                Under(Kit.Obj("WoodBoxUp"), "Item2");
                Kit.Obj("WoodBoxUp").SetActive(false);
            });
        Kit.Read(87, 88, 89, 90, 91, 92, 93);
        Kit.Tap("Item0");
        Kit.Read(94);
        Taps("Desk", "DeskHundleCollider");
        Kit.Read(98);
        // The slider is tapped twice with 0.6 s after each before Item1 is taken.
        Taps("Shelf2", "ShelfSlider");
        Kit.Run(0.6f);
        Kit.Tap("ShelfSlider");
        Kit.Run(0.6f);
        Kit.Tap("Item1");
        Kit.Read(95);
        Kit.CloseView();

        Taps("Shelf3", "WoodBox", "WoodBoxTenkey");
        // Thirteen presses: key 0 three times, key 1 three times, key 2 five times and key 3
        // twice.
        Dial("0 0 0 1 1 1 2 2 2 2 2 3 3");
        Kit.Tap("TenkeyOkBtn");
        Kit.Run(1.2f);
        Kit.Tap("Item2");
        Kit.Read(97);
        Assert.True(Kit.Obj("WoodBoxUp").activeInHierarchy);
        Kit.CloseView();
        Kit.CloseView();

        foreach (var bond in new[] { "Bond0", "Bond1" })
        {
            Kit.Enlarge("item_desk_hundle_s");
            Kit.Select("item_bond_s");
            Kit.Tap(bond);
            Kit.Read(100);
        }
        Assert.Equal(-1, Kit.SlotOf("item_bond_s"));
        Kit.Tap("Desk");
        Kit.Select("item_desk_hundle_s");
        // With the glued handle selected, the desk accepts it, then the upper collider, then
        // Item3.
        Taps("DeskHundleCollider", "DeskUpCollider0", "Item3");
        Kit.Read(101, 102);
        Kit.Clears(1.2f);
    }

    [Fact]
    public void Stage8ReadsTheDiaryOpensTheToolBoxMendsThePlierCutsTheFenceAndClears()
    {
        Load<GM_St8>(8, "BG3: Fence Door Rock", "Cabinet: CabinetUp0 CabinetUp1 Item0; Shelf0: Item1; " +
            "ToolBox: ToolBoxUp0 ToolBoxUp1 ToolBoxTenkey Item2 Item3; ToolBoxTenkey: TenkeyBtn0 TenkeyBtn1 TenkeyBtn2 " +
            "TenkeyBtn3 TenkeyBtn4 TenkeyBtn5 TenkeyBtn6 TenkeyBtn7 TenkeyOkBtn", "item_calculator_s: Calculator; item_plier_l_s: Plier_L; item_plier_r_s: Plier_R; item_plier_s: Nail_Plier",
            "FenceAnime=Fence; DiaryObj=Diary0,Diary1; Item=Item0,Item1,Item2,Item3; HoleObj=Hole0,Hole1; " +
            "FenceObj=Fence0,Fence1,Fence2; Nail_PlierObj=Nail_Plier; ToolBoxTenkeyObj=ToolBoxTenkey; " +
            "TenkeyBtn=TenkeyBtn0,TenkeyBtn1,TenkeyBtn2,TenkeyBtn3,TenkeyBtn4,TenkeyBtn5,TenkeyBtn6,TenkeyBtn7; " +
            "Number=Digit0,Digit1,Digit2,Digit3; Lamp=Lamp0,Lamp1",
            () =>
            {
                Kit.Get<St8_FenceAnimation>("Fence");
                // Item0, Item2, Item3 and ToolBoxUp0 start untappable, and both holes and
                // Nail_Plier start invisible.
                Off("Item0", "Item2", "Item3", "ToolBoxUp0");
                Hide("Hole0", "Hole1", "Nail_Plier");
            });
        Assert.False(Kit.Pressable("UpItemCloseBtn"));
        ReadDiary();
        Kit.Read(103, 104, 105, 106, 107, 108, 267);

        Kit.Tap("Fence");
        // Tapping the fence turns its collider off until the test calls FenceAnimationEnd, which
        // turns it back on.
        Assert.False(Kit.Obj("Fence").GetComponent<Collider2D>().enabled);
        Kit.Read(109, 110);
        Kit.Get<St8_FenceAnimation>("Fence").FenceAnimationEnd();
        Assert.True(Kit.Obj("Fence").GetComponent<Collider2D>().enabled);

        Taps("Cabinet", "CabinetUp0", "Item0");
        Kit.Read(111);
        Kit.CloseView();
        Kit.Enlarge("item_calculator_s");
        Kit.Tap("Calculator");
        // The calculator turns Hole1's renderer on.
        Assert.True(Kit.Get<SpriteRenderer>("Hole1").enabled);
        Kit.CloseItem();
        Kit.Tap("Tv");
        Kit.Read(117);
        Taps("Shelf0", "Item1");
        Kit.Read(112);
        Kit.CloseView();

        Taps("ToolBox", "ToolBoxTenkey");
        Dial("0 0 0 0 5 5 6 3");
        Kit.Tap("TenkeyOkBtn");
        Kit.Run(1.2f);
        Kit.Tap("Item2");
        Kit.Read(113);
        Kit.Tap("Item3");
        Kit.Read(113);
        Kit.CloseView();

        Kit.Enlarge("item_plier_l_s");
        Kit.Select("item_plier_r_s");
        Kit.Tap("Plier_L");
        Kit.Read(114);
        Kit.Enlarge("item_plier_s");
        Kit.Select("item_nail_s");
        Kit.Tap("Nail_Plier");
        Kit.Read(116, 263);
        Kit.Select("item_plier_s");
        Kit.Tap("Fence");
        Kit.Run(2.7f);
        Kit.Read(118);
        Kit.Clears(1.2f);
    }
}
