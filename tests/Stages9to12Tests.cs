/*
 * Plays stages 9 to 12 from the start fade to Kit.Clears through the test kit. A local Load adds
 * the diary item view and the DiaryObj and Lamp bindings for every stage. It then reparents
 * objects from a "Parent: Child ..." string, deactivates Diary1, Lamp1 and listed objects,
 * disables listed colliders, and runs an optional build. Helpers build keypad name lists, tap or
 * press names split on spaces, and open an item's view through its slot. Stage 10 also steers a
 * dial with Input.acceleration and a slider with the mouse.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Stages 9 to 12 played from the start fade to the clear button, each with one harmless mistake.</summary>
public class Stages9to12Tests
{
    /// <summary>
    /// Keypad(4) gives "TenkeyBtn0 TenkeyBtn1 TenkeyBtn2 TenkeyBtn3 TenkeyOkBtn".
    /// </summary>
    static string Keypad(int keys) { return string.Join(" ", Enumerable.Range(0, keys).Select(i => "TenkeyBtn" + i)) + " TenkeyOkBtn"; }
    /// <summary>
    /// Binds eight buttons, TenkeyBtn0 to TenkeyBtn7, for the eight-key stages; stage 9 writes its
    /// own four-button list.
    /// </summary>
    static readonly string KeypadField = "TenkeyBtn=" + string.Join(",", Enumerable.Range(0, 8).Select(i => "TenkeyBtn" + i));

    /// <summary>The kit's stage scene plus the stage's own: put "Parent: Child ..." places objects in a view or
    /// another object, hide names the objects inactive in the scene, off the colliders off in the scene.</summary>
    static T Load<T>(int n, string rooms, string views, string items, string fields, string put, string hide, string off,
        Action build = null) where T : GM_Base
    {
        const string diary = "item_diary_s: Diary0 Diary1";
        // With no items, only the diary entry is passed, so the string gains no trailing
        // separator.
        return Kit.Load<T>(n, rooms, views, items == "" ? diary : diary + "; " + items, "DiaryObj=Diary0,Diary1; Lamp=Lamp0,Lamp1; " + fields,
            build: () =>
            {
                // Each non-empty entry splits at its colon into the parent, p[0], and a child
                // list, p[1]; every entry needs a colon, or p[1] is out of range.
                foreach (var p in put.Split(';', StringSplitOptions.RemoveEmptyEntries).Select(p => p.Split(':')))
                    foreach (var name in Names(p[1]))
                    {
                        var t = Kit.Obj(name).transform;
                        // Only objects with no parent are moved to their new parent's origin;
                        // objects that already had one keep their world position through Unity's
                        // parent setter.
                        bool loose = t.parent == null;
                        t.parent = Node(p[0].Trim()).transform;
                        if (loose) t.localPosition = Vector3.zero;
                    }
                // Diary1 and Lamp1 are always deactivated before the stage's own list.
                foreach (var name in Names("Diary1 Lamp1 " + hide)) Kit.Obj(name).SetActive(false);
                foreach (var name in Names(off)) Kit.Obj(name).collider2D.enabled = false;
                // The stage's build runs last, after all reparenting, hiding and collider changes.
                build?.Invoke();
            });
    }

    static GameObject Node(string name)
    {
        // A name is looked up as a view first and falls back to a scene object only when Kit.View
        // throws KeyNotFoundException.
        try { return Kit.View(name); } catch (KeyNotFoundException) { return Kit.Obj(name); }
    }

    /// <summary>
    /// Empty entries are dropped, so doubled spaces are harmless and "" gives no names.
    /// </summary>
    static string[] Names(string names) { return names.Split(' ', StringSplitOptions.RemoveEmptyEntries); }

    static void Taps(string names) { foreach (var name in Names(names)) Kit.Tap(name); }

    /// <summary>Keypad presses, each waited out as its button lock.</summary>
    static void Keys(string names) { foreach (var name in Names(names)) { Kit.Tap(name); Kit.Run(0.2f); } }

    /// <summary>Opens an item's view through its slot: select, then enlarge.</summary>
    static void Open(string item)
    {
        int slot = Kit.SlotOf(item);
        // An unpushed slot takes two calls and a pushed one takes one; either way the view must
        // end up active. The item must be in a slot, or the index is -1.
        if (!Kit.GM.toolT.ItemPushFlg[slot]) Kit.Slot(slot);
        Kit.Slot(slot);
        Assert.True(Kit.View(item).activeSelf);
    }

    [Fact]
    public void Stage9BooksHintAndArrowCodeOpenTheBookBox()
    {
        // The book box view's keypad buttons are moved under BookBoxTenkey1Obj, and Item3 under
        // the open object; both objects start hidden, and BookObj and BookBoxTenkey0 start
        // untappable.
        Load<GM_St9>(9, "BG6: Door Rock Shelf0 LibShelf0", "Shelf0: Item0 Item1; LibShelf0: BookObj Item2",
            "item_book_box_s: BookBox BookBoxTenkey0 " + Keypad(4) + " Item3; item_memo_01_s: Hint",
            "Item=Item0,Item1,Item2,Item3; BookObjs=Book0,Book1,Book2,Book3; BookBoxObj=BookBox; HintObj=Hint; " +
            "BookBoxTenkey0Obj=BookBoxTenkey0; TenkeyBtn=TenkeyBtn0,TenkeyBtn1,TenkeyBtn2,TenkeyBtn3",
            "item_book_box_s: BookBoxTenkey1Obj BookBoxTenkeyOpenObj; BookBoxTenkey1Obj: " + Keypad(4) + "; BookBoxTenkeyOpenObj: Item3",
            "BookBoxTenkey1Obj BookBoxTenkeyOpenObj", "BookObj BookBoxTenkey0");
        Kit.Read(119);
        Taps("Shelf0 Item0");
        Kit.Read(120);
        Taps("Item1");
        Kit.Read(121);
        Kit.CloseView();
        Taps("LibShelf0 BookObj BookObj BookObj BookObj Item2");
        Kit.Read(95);
        Open("item_memo_01_s");
        Kit.Select("item_flask_s");
        Taps("Hint");
        Kit.Run(1.1f);
        Kit.Read(83);
        // The flask on the hint is used up within 1.1 s and leaves item_memo_02_s.
        Assert.Equal(-1, Kit.SlotOf("item_flask_s"));
        Assert.NotEqual(-1, Kit.SlotOf("item_memo_02_s"));

        Open("item_book_box_s");
        Taps("BookBox BookBoxTenkey0");
        Keys("TenkeyBtn0 TenkeyOkBtn");   // wrong code; the entry starts again
        Kit.Read(262);
        Open("item_book_box_s");
        Taps("BookBoxTenkey0");
        // Five keys and OK, each followed by 0.2 s.
        Keys("TenkeyBtn1 TenkeyBtn3 TenkeyBtn0 TenkeyBtn2 TenkeyBtn2 TenkeyOkBtn");
        Kit.Run(1.1f);
        Taps("Item3");
        Kit.Read(101, 102);
        Kit.Clears();
    }

    [Fact]
    public void Stage10DiaryWashedSheetSliderAndTiltOpenTheShelfBox()
    {
        Load<GM_St10>(10, "BG5: Door Rock Shelf0 Water",
            "Shelf0: Drawer1 DrawerUp1 Item0 ShelfBox0 ShelfBox1; Water: WaterUp; ShelfBox: Dirt ShelfBoxTenkey Item1; ShelfBoxTenkey: TenkeyOkBtn", "",
            "Item=Item0,Item1; ShelfBoxObj=ShelfBox0,ShelfBox1; DirtObj=Dirt; WaterUpObj=WaterUp; SheetObj=Sheet0,Sheet1; YellowObj=Slide,Dial",
            "ShelfBox: ShelfBoxOpenObj; ShelfBoxOpenObj: Item1; ShelfBoxTenkey: Slide Dial",
            "ShelfBoxOpenObj", "Item0 ShelfBox0 ShelfBox1 ShelfBoxTenkey", () =>
            {
                // Binds the manager's ShelfBoxTenkeyObj to two objects, the keypad in the shelf
                // view and its own view, and gives both shelf boxes the ShelfBox view as UpObj.
                Scenes.Fill(Kit.Get<GM_St10>("GameManager"), "ShelfBoxTenkeyObj", new[] { Kit.Obj("ShelfBoxTenkey"), Kit.View("ShelfBoxTenkey") });
                foreach (var box in Names("ShelfBox0 ShelfBox1")) Scenes.Fill(Kit.Get<GimmicEventBase>(box), "UpObj", Kit.View("ShelfBox"));
                Kit.Make<St10_Slide>("Slide").transform.localPosition = new Vector3(-50, -1.62f, -0.2f);
            });
        Assert.True(Kit.View("item_diary_s").activeSelf);
        Assert.False(Kit.Pressable("UpItemCloseBtn"));
        Taps("Diary0 Diary1");
        Kit.CloseDiary();
        Kit.Read(Enumerable.Range(122, 13).ToArray());
        Taps("Shelf0 Drawer1 Item0");
        Kit.Read(135);
        Kit.CloseView();
        Taps("Water");
        Kit.Select("item_sheet_01_s");
        Taps("WaterUp");
        Kit.Read(137);
        Kit.CloseView();
        Taps("Shelf0 ShelfBox0");
        Kit.Select("item_sheet_02_s");
        Taps("Dirt");
        Kit.Run(1.1f);
        Kit.Read(260);

        Taps("ShelfBox0 ShelfBoxTenkey");
        Input.acceleration = new Vector3(-5, 0, 0);   // a left tilt: 135 degrees down from 0 reads 225
        for (int frame = 0; frame < 27; frame++) Engine.Step();
        Assert.Equal(225, Kit.Obj("Dial").transform.localEulerAngles.z);
        Input.acceleration = Vector3.zero;
        Slide(0);   // a slider only hovered, left in its rest band, does not count
        Taps("TenkeyOkBtn");
        Kit.Read(262);
        Taps("ShelfBoxTenkey");
        // Two held moves take the slider 0.6 above where it was picked up.
        Slide(2);
        Taps("TenkeyOkBtn");
        Kit.Run(1.1f);
        Taps("Item1");
        Kit.Read(139);
        Kit.Clears();
    }

    /// <summary>The mouse onto the slider, held and moved up 0.3 a frame, let go and moved off.</summary>
    static void Slide(int moves)
    {
        // One frame hovering, then one frame with the button held only when moves is above 0, then
        // moves frames each 0.3 higher.
        Input.mousePosition = Kit.Obj("Slide").transform.position;
        Engine.Step();
        Input.mouseHeld = moves > 0;
        Engine.Step();
        for (int i = 0; i < moves; i++)
        {
            Input.mousePosition += new Vector3(0, 0.3f, 0);
            Engine.Step();
        }
        Input.mouseHeld = false;
        Engine.Step();
        // After release the mouse is parked at (0, 50, 0), off the slider, for one more frame.
        Input.mousePosition = new Vector3(0, 50, 0);
        Engine.Step();
    }

    [Fact]
    public void Stage11CartBoxCodeThenLensAndMirrorFinishTheMicroscope()
    {
        Load<GM_St11>(11, "BG0: Door Rock Cart Shelf0 Item1",
            "Shelf0: Item0; Cart: CartWoodBox; CartWoodBox: CartWoodBoxTenkey Item2; CartWoodBoxTenkey: " + Keypad(8),
            "item_lens_01_s: Lens0 Lens1; item_mirror_s: Mirror0 Mirror1; item_microscope_s: Microscope",
            "Item=Item0,Item1,Item2; CartWoodBoxTenkeyObj=CartWoodBoxTenkey; " + KeypadField + "; Number=Digit0,Digit1,Digit2,Digit3; " +
            "LensObj=Lens0,Lens1,MicLens; MirrorObj=Mirror0,Mirror1,MicMirror",
            "CartWoodBox: CartWoodBoxOpenObj; CartWoodBoxOpenObj: Item2; item_microscope_s: MicLens MicMirror",
            "CartWoodBoxOpenObj Lens1 Mirror1 MicLens MicMirror", "");
        Kit.Read(140);
        Taps("Item1");
        Kit.Read(142);
        Taps("Shelf0 Item0");
        Kit.Read(141);
        Kit.CloseView();
        Taps("Cart CartWoodBox CartWoodBoxTenkey");
        Keys("TenkeyBtn1 TenkeyOkBtn");   // wrong code; the wheels keep their digits
        Kit.Read(262);
        Taps("CartWoodBoxTenkey");
        // Eight keys and OK, each followed by 0.2 s.
        Keys("TenkeyBtn0 TenkeyBtn1 TenkeyBtn2 TenkeyBtn2 TenkeyBtn3 TenkeyBtn3 TenkeyBtn3 TenkeyBtn3 TenkeyOkBtn");
        Kit.Run(1.1f);
        Taps("Item2");
        Kit.Read(143);
        Open("item_microscope_s");
        Kit.Select("item_lens_01_s");
        Taps("Microscope");
        Kit.Read(145);
        Open("item_microscope_s");
        Kit.Select("item_mirror_s");
        Taps("Microscope");
        Kit.Read(146, 147);
        Kit.Clears();
    }

    [Fact]
    public void Stage12CardFromTheCutStringAndColourCodeOpenTheShelfBox()
    {
        Load<GM_St12>(12, "BG0: Door Rock Shelf0 LibShelf1",
            "Shelf0: Item0 Item1 Item2; LibShelf1: LibShelfBox; LibShelfBox: LibShelfBoxTenkey Item4; LibShelfBoxTenkey: " + Keypad(8),
            "item_cards_s: CardsHimo Item3",
            "Item=Item0,Item1,Item2,Item3,Item4; CardsHimoObj=CardsHimo; LibShelfBoxTenkeyObj=LibShelfBoxTenkey; " + KeypadField +
            "; Number=Digit0,Digit1,Digit2,Digit3",
            "LibShelfBox: LibShelfBoxOpenObj; LibShelfBoxOpenObj: Item4", "LibShelfBoxOpenObj", "Item3");
        Kit.Read(148, 149, 150, 151, 152);
        Taps("Shelf0 Item0");
        Kit.Read(29);
        Taps("Item1");
        Kit.Read(153);
        Taps("Item2");
        Kit.Read(154);
        Open("item_cards_s");
        Kit.Select("item_scissors_s");
        Taps("CardsHimo Item3");
        Kit.Read(155);
        // Cutting the string and taking the card leaves Item3 inactive.
        Assert.False(Kit.Obj("Item3").activeSelf);
        Kit.CloseView();
        Taps("LibShelf1 LibShelfBox LibShelfBoxTenkey");
        Keys("TenkeyOkBtn");   // wrong colours
        Kit.Read(262);
        Taps("LibShelfBoxTenkey");
        // Nine keys and OK, each followed by 0.2 s.
        Keys("TenkeyBtn0 TenkeyBtn0 TenkeyBtn5 TenkeyBtn5 TenkeyBtn2 TenkeyBtn2 TenkeyBtn7 TenkeyBtn7 TenkeyBtn7 TenkeyOkBtn");
        Kit.Run(1.1f);
        Taps("Item4");
        Kit.Read(156);
        Kit.Clears();
    }
}
