/*
 * Plays stages 13 to 16 from the opening fade to the clear, each with one mistake that the stage
 * answers with its own text line. Load puts the diary's item view in front of each stage's item
 * list. Under and the build actions set up the nested and hidden objects the scene holds, and Dial
 * taps keypad buttons with a wait after each tap. Each test reads the opening lines, collects
 * items, combines or uses them, enters a code and then clears.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Stages 13 to 16 played from the start fade to the clear button, each with one mistake the stage answers.</summary>
public class Stages13to16Tests
{
    /// <summary>
    /// Ends in ';' so a stage's own item list can follow it directly, or be empty as stage 16's is.
    /// </summary>
    const string Diary = "item_diary_s: Diary0 Diary1;";

    static T Load<T>(int n, string rooms, string views, string items, string fields, System.Action build = null) where T : GM_Base
    {
        return Kit.Load<T>(n, rooms, views, Diary + items, fields, build: build);
    }

    /// <summary>Puts an object into a view with the given children under it, shown or hidden as the scene has it.</summary>
    static void Under(string obj, string view, bool active, params string[] children)
    {
        // The children are parented before SetActive, so hiding the holder hides them too, as
        // Item3 waits inside the closed shelf box.
        Kit.Obj(obj).transform.parent = Kit.View(view).transform;
        foreach (var child in children) Kit.Obj(child).transform.parent = Kit.Obj(obj).transform;
        Kit.Obj(obj).SetActive(active);
    }

    /// <summary>Taps each button the given times, waiting out the keypad's lock after each tap.</summary>
    static void Dial(params (string button, int times)[] taps)
    {
        // Waits 0.15 s after each tap so the keypad takes the next one; e.g. ("TenkeyBtn3", 6)
        // taps TenkeyBtn3 six times.
        foreach (var (button, times) in taps)
            for (int i = 0; i < times; i++) { Kit.Tap(button); Kit.Run(0.15f); }
    }

    [Fact]
    public void Stage13OpensTheDoorJoinsTheCompassAndOpensTheShelfBoxBy412()
    {
        Load<GM_St13>(13, "BG7: Item0 Shelf0 SokoShelf Rock",
            "Shelf0: Item1 Item2; SokoShelf: SokoShelfBox; SokoShelfBox: ShelfBoxHint SokoShelfBoxTenkey Item3; ShelfBoxHint: ; " +
            "SokoShelfBoxTenkey: " + Kit.Names("TenkeyBtn", 6, " ") + " TenkeyOkBtn; Board: " + Kit.Names("BoardNail", 4, " "),
            "item_memo_03_s: Circle0 Circle1; item_compass_s: Compass; item_pencil_s: Pencil",
            "Item=" + Kit.Names("Item", 4) + "; Circleobj=Circle0,Circle1; TenkeyBtn=" + Kit.Names("TenkeyBtn", 6) + "; Number=" + Kit.Names("Number", 3) +
            "; Lamp=Lamp0,Lamp1; BaseSwich=BaseSwich0; SokoShelfBoxTenkeyObj=SokoShelfBoxTenkey; ShelfBoxHintObj=ShelfBoxHint",
            () => Under("SokoShelfBoxOpenObj", "SokoShelfBox", false, "Item3"));
        // 2.7 s covers the opening, after which the door object is gone.
        Kit.Run(2.7f);
        Assert.False(Kit.Obj("DoorObj").activeSelf);
        Kit.Read(157);
        Kit.Read(158);
        Kit.Tap("Item0");
        Kit.Read(95);
        Kit.Tap("Shelf0");
        Kit.Tap("Item1");
        Kit.Read(161);
        Kit.Tap("Item2");
        Kit.Read(160);
        // Using the pencil on the enlarged compass gives item_compass_02_s, which the memo's two
        // circles then take; Circle1 is fully drawn 0.9 s later.
        Kit.Enlarge("item_compass_s");
        Kit.Select("item_pencil_s");
        Kit.Tap("Compass");
        Kit.Read(162);
        Kit.Enlarge("item_memo_03_s");
        Kit.Select("item_compass_02_s");
        Kit.Tap("Circle0");
        Kit.Tap("Circle1");
        Kit.Run(0.9f);
        Assert.Equal(1f, Kit.Get<SpriteRenderer>("Circle1").color.a);
        Kit.Read(163);
        Kit.CloseView();

        Kit.Tap("SokoShelf");
        Kit.Tap("SokoShelfBox");
        Kit.Tap("ShelfBoxHint");
        Kit.Read(159);
        Kit.Tap("SokoShelfBoxTenkey");
        Kit.Tap("TenkeyOkBtn");
        Kit.Read(262);
        Kit.Tap("SokoShelfBoxTenkey");
        // These taps leave Number0 to Number2 reading 412, which opens the box: Lamp1 lights after
        // 1 s and Item3 inside can be taken.
        Dial(("TenkeyBtn3", 6), ("TenkeyBtn1", 1), ("TenkeyBtn2", 2), ("TenkeyOkBtn", 1));
        Assert.Equal("412", string.Concat(Enumerable.Range(0, 3).Select(i => Kit.Get<tk2dSprite>("Number" + i).spriteName)));
        Kit.Run(1f);
        Assert.True(Kit.Obj("Lamp1").activeSelf);
        Kit.Tap("Item3");
        Kit.Read(164);
        Kit.Clears();
    }

    [Fact]
    public void Stage14ShowsTheVirusOpensTheBoxByRBTRRAndTheBagByTheKey()
    {
        Load<GM_St14>(14, "BG7: Shelf0 SokoShelf Bag Rock",
            "Shelf0: Item0; SokoShelf: SokoHaisenBoxTenkey Item1; SokoHaisenBoxTenkey: " + Kit.Names("TenkeyBtn", 4, " ") +
            " TenkeyOkBtn; Bag: BagClose Item2; Board: " + Kit.Names("BoardNail", 4, " "),
            "item_book_01_s: Book0 Book1",
            "Item=" + Kit.Names("Item", 3) + "; BookObj=Book0,Book1; TenkeyBtn=" + Kit.Names("TenkeyBtn", 4) + "; Lamp=Lamp0,Lamp1; " +
            "SokoHaisenBoxTenkeyObj=SokoHaisenBoxTenkey; BagObj=BagClose,BagOpen",
            () =>
            {
                // Item1 waits in the hidden open box and Item2 in the hidden open bag; Book1
                // starts hidden.
                Under("SokoHaisenBoxOpenObj", "SokoShelf", false, "Item1");
                Under("BagOpen", "Bag", false, "Item2");
                Kit.Obj("Book1").SetActive(false);
            });
        Kit.Run(0.4f);
        Assert.Equal(1f, Kit.Get<SpriteRenderer>("VirusUp").color.a);
        for (int line = 165; line <= 178; line++) Kit.Read(line);
        Kit.Run(0.3f);
        Assert.False(Kit.Obj("VirusObj").activeSelf);
        Kit.Tap("Shelf0");
        Kit.Tap("Item0");
        Kit.Read(120);
        Kit.Enlarge("item_book_01_s");
        Kit.Tap("Book0");
        Kit.Read(179);
        Kit.CloseView();

        Kit.Tap("Bag");
        Kit.Tap("BagClose");
        Kit.Read(181);
        Kit.Tap("SokoShelf");
        Kit.Tap("SokoHaisenBoxTenkey");
        // Tapping buttons 1, 2, 0, 1, 1 in that order and then OK opens the box, and Lamp1 lights
        // 1 s later.
        Dial(("TenkeyBtn1", 1), ("TenkeyBtn2", 1), ("TenkeyBtn0", 1), ("TenkeyBtn1", 2), ("TenkeyOkBtn", 1));
        Kit.Run(1f);
        Assert.True(Kit.Obj("Lamp1").activeSelf);
        Kit.Tap("Item1");
        Kit.Read(180);
        Kit.CloseView();
        Kit.Select("item_key_01_s");
        Kit.Tap("Bag");
        Kit.Tap("BagClose");
        // The key is used up on the bag, so no slot holds it and SlotOf gives -1.
        Assert.Equal(-1, Kit.SlotOf("item_key_01_s"));
        Kit.Tap("Item2");
        Assert.True(Kit.Obj("UpMike").activeSelf);
        Kit.Read(182);
        Kit.Clears();
    }

    [Fact]
    public void Stage15OpensTheToolBoxByKanaBuildsBothDriversAndPullsTheLever()
    {
        Load<GM_St15>(15, "BG7: Item0 Shelf0 ToolBox SwichBoard0 SwichBoard1 Rock",
            "Shelf0: Item1; ToolBox: ToolBoxTenkey ToolBoxUp0 ToolBoxUp1 Item2; ToolBoxTenkey: " + Kit.Names("TenkeyBtn", 6, " ") +
            " TenkeyOkBtn; Board: " + Kit.Names("BoardNail", 4, " ") + " BoardUp0 BoardUp1 Lever0",
            "item_driver_hundle_s: Hundle; item_driver_stick_minus_s: StickMinus; item_driver_stick_plus_s: StickPlus; " +
            "item_driver_minus_s: DriverMinus; item_driver_plus_s: DriverPlus",
            "Item=" + Kit.Names("Item", 3) + "; TenkeyBtn=" + Kit.Names("TenkeyBtn", 6) + "; Number=" + Kit.Names("Number", 3) + "; Lamp=Lamp0,Lamp1; " +
            "BoardNailObj=" + Kit.Names("BoardNail", 4) + "; GBoardNailObj=" + Kit.Names("GNail", 4) + "; Leverobj=Lever0,LeverOn; " +
            "SwicthLamp=SwitchLamp0,SwitchLamp1; ToolBoxTenkeyObj=ToolBoxTenkey",
            () =>
            {
                // SwichBoard0's UpObj is pointed at the Board view so tapping it opens the board.
                // Lever0 sits under BoardUp1. ToolBoxUp0, Item2 and BoardUp0 start untappable,
                // with Item2 hidden, until the stage turns them on.
                Scenes.Fill(Kit.Get<GimmicEventBase>("SwichBoard0"), "UpObj", Kit.View("Board"));
                Kit.Obj("Lever0").transform.parent = Kit.Obj("BoardUp1").transform;
                foreach (var name in new[] { "ToolBoxUp0", "Item2", "BoardUp0" }) Kit.Obj(name).GetComponent<Collider2D>().enabled = false;
                Kit.Get<SpriteRenderer>("Item2").enabled = false;
            });
        Assert.True(Kit.Obj("RadioObj").activeSelf);
        Kit.Read(183);
        Assert.False(Kit.Obj("RadioObj").activeSelf);
        Kit.Read(184);
        Kit.Read(185);
        Kit.Tap("Item0");
        Kit.Read(95);
        Kit.Tap("Shelf0");
        Kit.Tap("Item1");
        Kit.Read(187);
        Kit.CloseView();
        Kit.Tap("ToolBox");
        Kit.Tap("ToolBoxTenkey");
        // These taps make the three Number sprites spell ぷらす, which opens the tool box.
        Dial(("TenkeyBtn3", 4), ("TenkeyBtn4", 2), ("TenkeyBtn2", 4), ("TenkeyOkBtn", 1));
        Assert.Equal("ぷらす", string.Concat(Enumerable.Range(0, 3).Select(i => Kit.Get<tk2dSprite>("Number" + i).spriteName)));
        Kit.Run(1f);
        Assert.True(Kit.Obj("ToolBoxUp1").activeSelf);
        Kit.Tap("Item2");
        Kit.Read(189);
        Kit.Enlarge("item_driver_stick_minus_s");
        Kit.Select("item_driver_hundle_s");
        Kit.Tap("StickMinus");
        Kit.Read(191);
        Kit.CloseView();

        Kit.Tap("SwichBoard0");
        Kit.Select("item_driver_minus_s");
        Kit.Tap("BoardNail1");
        Kit.Tap("BoardNail2");
        Kit.Tap("BoardNail0");
        Kit.Read(193);
        // This sequence gives item_driver_plus_s, which the test uses on nails 0 and 3 before
        // BoardUp0 and the lever.
        Kit.Select("item_driver_minus_s");
        Kit.Tap("DriverMinus");
        Kit.Read(192);
        Kit.Enlarge("item_driver_stick_minus_s");
        Kit.Tap("StickMinus");
        Kit.Select("item_driver_hundle_s");
        Kit.Tap("StickPlus");
        Kit.Read(190);
        Kit.Select("item_driver_plus_s");
        Kit.Tap("BoardNail0");
        Kit.Tap("BoardNail3");
        Kit.Tap("BoardUp0");
        Kit.Tap("Lever0");
        Assert.True(Kit.Obj("LeverOn").activeSelf);
        Kit.Read(194);
        Kit.Clears();
    }

    [Fact]
    public void Stage16PlacesTheBlocksBlastsTheRockAndSavesLeverAndDials()
    {
        Load<GM_St16>(16, "BG7: Item0 Shelf0 SokoShelf Ragio Rock Boat",
            "Shelf0: Item1 Item2; SokoShelf: SokoShelfBox; SokoShelfBox: SokoShelfBoxTenkey Item3; SokoShelfBoxTenkey: " +
            Kit.Names("Blockbtn", 9, " ") + " Block0 Block1 Block2; Ragio: Lever0 Lever1 DisplayOn; RagioUp: " +
            Kit.Names("RagioBtn", 10, " "),
            "",
            "Item=" + Kit.Names("Item", 4) + "; BlockbtnObj=" + Kit.Names("Blockbtn", 9) + "; BlockObj=" + Kit.Names("Block", 3) + "; RockObj=Rock,RockBroken; " +
            "LeverObj=Lever0,Lever1; RadioDisplayObj=RadioDisplay0,RadioDisplay1; RadioMicLamp=MicLamp0; RadioBtn=" + Kit.Names("RagioBtn", 10) +
            "; RagioNumber=" + Kit.Names("RagioNumber", 5) + "; SwicthLamp=SwitchLamp0,SwitchLamp1; SokoShelfBoxTenkeyObj=SokoShelfBoxTenkey",
            () =>
            {
                Under("SokoShelfBoxOpenObj", "SokoShelfBox", false, "Item3");
                // DisplayOn's UpObj points at the RagioUp view, so the radio display opens the
                // dial buttons. The blocks, the broken rock, the dynamite and Lever0 start hidden.
                Scenes.Fill(Kit.Get<GimmicEventBase>("DisplayOn"), "UpObj", Kit.View("RagioUp"));
                foreach (var name in new[] { "Block0", "Block1", "Block2", "RockBroken", "Dynamite", "Lever0" }) Kit.Obj(name).SetActive(false);
            });
        Assert.True(Kit.Obj("RadioObj").activeSelf);
        Kit.Read(195);
        Assert.False(Kit.Obj("RadioObj").activeSelf);
        for (int line = 196; line <= 199; line++) Kit.Read(line);
        Kit.Tap("Rock");
        Kit.Read(205);
        Kit.Tap("Item0");
        Kit.Read(200);
        Kit.Tap("Shelf0");
        Kit.Tap("Item1");
        Kit.Read(200);
        Kit.Tap("Item2");
        Kit.Read(200);
        Kit.CloseView();

        Kit.Tap("SokoShelf");
        Kit.Tap("SokoShelfBox");
        Kit.Tap("SokoShelfBoxTenkey");
        // Each block goes to its own button (block 1 on Blockbtn3, 2 on Blockbtn0, 3 on
        // Blockbtn8), and the box opens 1.1 s after the last one.
        foreach (var (block, button) in new[] { ("item_block_01_s", "Blockbtn3"), ("item_block_02_s", "Blockbtn0"), ("item_block_03_s", "Blockbtn8") })
        {
            Kit.Select(block);
            Kit.Tap(button);
        }
        Kit.Run(1.1f);
        Assert.True(Kit.Obj("SokoShelfBoxOpenObj").activeSelf);
        Kit.Tap("Item3");
        Kit.Read(201);
        Kit.Read(202);
        Kit.CloseView();
        Kit.CloseView();

        Kit.Tap("Ragio");
        Kit.Tap("Lever1");
        Kit.Read(234);
        Kit.Tap("Ragio");
        Kit.Tap("DisplayOn");
        Dial(("RagioBtn0", 5), ("RagioBtn6", 1));
        Kit.CloseView();
        Kit.CloseView();
        Kit.Select("item_dynamite_s");
        Kit.Tap("Rock");
        Assert.Equal(203, Kit.Line);
        Kit.Run(4.3f);
        Assert.True(Kit.Obj("RockBroken").activeSelf);
        Kit.Read(204);
        Kit.Run(1.1f);
        Assert.True(Kit.Cleared);
        // Stage 16 saves the lever as "false" along with the five radio dials 5, 9, 0, 0, 0, each
        // read back with -1 as the default when missing.
        Assert.Equal("false", PlayerPrefs.GetString("leverflg", ""));
        Assert.Equal(new[] { 5, 9, 0, 0, 0 }, Enumerable.Range(0, 5).Select(i => PlayerPrefs.GetInt("RadioSolveCnt_" + i, -1)));
        Assert.Empty(Engine.Errors);
    }
}
