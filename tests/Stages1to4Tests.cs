/*
 * Plays stages 1 to 4 and a room scene end to end through the test kit. Each test loads a game
 * manager with rooms, close-up views, item views and field bindings, and a build callback adjusts
 * the scene before play. The test then taps objects by name, advances time with Kit.Run, reads
 * lines, and asserts on active flags, colliders, item slots, sprites and clips. Each stage test
 * makes one wrong move among the right ones and finishes with Kit.Clears. The room test instead
 * ends by checking that the engine logged no errors.
 */
using UnityEngine;
using Xunit;

/// <summary>Stages 1 to 4 played from the start fade to the clear button, and the room of GameManager.</summary>
public class Stages1to4Tests
{
    /// <summary>
    /// Taps each name through Kit.Tap in argument order, so one call can walk a chain such as
    /// shelf, then drawer, then item; an empty list taps nothing.
    /// </summary>
    static void Tap(params string[] names) { foreach (var name in names) Kit.Tap(name); }

    /// <summary>A drag through the engine's mouse messages: over the object, press, move up by dy, release.</summary>
    static void Drag(string name, float dy)
    {
        // The object's world position is used directly as the mouse position, and every later
        // frame is measured from it.
        var at = Kit.Obj(name).transform.position;
        Input.mousePosition = at;
        // One frame hovering without the button, so the press that follows starts over the object.
        Engine.Step();
        Input.mouseHeld = true;
        // Six held frames with k from 0 to 5; with dy 1 the mouse sits 0, 0.2, 0.4, 0.6, 0.8 and
        // 1.0 above the start, and dy is a float so the division is not truncated.
        for (int k = 0; k <= 5; k++)
        {
            Input.mousePosition = at + new Vector3(0, dy * k / 5, 0);
            Engine.Step();
        }
        // The release gets a frame of its own so that it is seen at the end position.
        Input.mouseHeld = false;
        Engine.Step();
    }

    [Fact]
    public void Stage1IntroThenNeedleAndDisinfectantClear()
    {
        // Stage 1 has no rooms or item views; the views string lists each close-up with its
        // objects, and the last string binds manager fields to named objects, with lists separated
        // by commas.
        Kit.Load<GM_St1>(1, "", "Shelf0: Drawer0 DrawerUp0 Item0; Shelf1: Bottle0 Item1", "",
            "Item=Item0,Item1; Bottle=Bottle0,Bottle1; St1BG=St1BG0,St1BG1; InfoObj=Info; Toolbar_TObj=Toolbar_T",
            build: () =>
            {
                // Item1 starts untappable, and Schale and Bottle1 start hidden; the taps on
                // Bottle0 and Drawer0 later bring them up.
                Kit.Obj("Item1").GetComponent<Collider2D>().enabled = false;
                Kit.Obj("Schale").SetActive(false);
                Kit.Obj("Bottle1").SetActive(false);
            });
        Kit.Run(1f);
        Kit.Read(0);
        Kit.Run(0.6f);
        Kit.Read(1);
        Assert.False(Kit.Obj("Info").activeSelf);
        Kit.Run(5.2f);
        Assert.True(Kit.Obj("Info").activeSelf);
        for (int line = 2; line <= 19; line++) Kit.Read(line);

        // Mistake: the disinfectant before the bottle is tipped over; its collider is still off.
        Tap("Shelf1", "Item1");
        // With its collider still off, the tap on Item1 brings up no line, which Kit.Line reports
        // as -1.
        Assert.Equal(-1, Kit.Line);
        Tap("Bottle0");
        Assert.True(Kit.Obj("Bottle1").activeSelf);
        Tap("Item1");
        Kit.Read(21);
        Kit.CloseView();
        Tap("Shelf0", "Drawer0");
        Assert.True(Kit.Obj("Schale").activeSelf);
        Tap("Item0");
        Kit.Read(20, 22);
        Assert.NotEqual(-1, Kit.SlotOf("item_needle_s"));
        Assert.False(Kit.Obj("UseItemBox0").GetComponent<Collider2D>().enabled);
        Kit.Clears();
    }

    [Fact]
    public void Stage2VineScissorsBarSlideAndBandageClear()
    {
        // Stage 2 has three St2_BarSlide bars, which the build parents to the MedicineBoxTenkey
        // view at local x -10, -20 and -30 and z -0.2.
        Kit.Load<GM_St2>(2, "BG0: Item0", "Ivy: IvyUp MedicineBoxTenkey MedicineBoxUp0 MedicineBoxUp1 Item1; MedicineBoxTenkey:", "",
            "Item=Item0,Item1; TenkeyBar=Bar0,Bar1,Bar2", build: () =>
            {
                // The keypad and MedicineBox2 start out of reach; cutting the vine shows
                // MedicineBox2.
                Kit.Obj("MedicineBoxTenkey").GetComponent<Collider2D>().enabled = false;
                Kit.Obj("MedicineBox2").SetActive(false);
                for (int i = 0; i < 3; i++)
                {
                    var bar = Kit.Make<St2_BarSlide>("Bar" + i).transform;
                    bar.parent = Kit.View("MedicineBoxTenkey").transform;
                    bar.localPosition = new Vector3(-10 * (i + 1), 0, -0.2f);
                }
            });
        Kit.Read(23, 24);
        Kit.Run(0.4f);
        Kit.Read(25, 26, 27);
        Kit.Run(0.4f);
        Assert.False(Kit.Obj("ArmObj").activeSelf);

        Tap("Item0");
        Kit.Read(29);
        // Mistake: the vine with the scissors held but not in hand.
        Tap("Ivy", "IvyUp");
        Kit.Read(28);
        Tap("Ivy");
        Kit.Select("item_scissors_s");
        Tap("IvyUp");
        Kit.Run(0.4f);
        // After 0.4 s the scissors are gone from every slot and MedicineBox2 is shown.
        Assert.Equal(-1, Kit.SlotOf("item_scissors_s"));
        Assert.True(Kit.Obj("MedicineBox2").activeSelf);

        Tap("MedicineBoxTenkey");
        // Each bar is dragged up by one unit.
        for (int i = 0; i < 3; i++) Drag("Bar" + i, 1f);
        // The mouse is parked at (0, 50, 0), off every bar, and stepped once before the 1.1 s wait
        // that ends with MedicineBoxUp1 shown.
        Input.mousePosition = new Vector3(0, 50, 0);
        Engine.Step();
        Kit.Run(1.1f);
        Assert.True(Kit.Obj("MedicineBoxUp1").activeSelf);
        Kit.Read(30);
        Tap("Ivy", "Item1");
        Kit.Read(31);
        Kit.Clears();
    }

    [Fact]
    public void Stage3WeightsLettersWrongCodeThenMapClear()
    {
        // WeightAnim is a St3_NeedleAnimation bound to GameManager; the loop below calls
        // NeedleAnimationEnd and NeedleAnimationBackEnd itself at the points where the clips would
        // end.
        Kit.Load<GM_St3>(3, "BG0: Item1 Item2 MapBox",
            "Shelf0: Drawer1 DrawerUp1 Item0; Shelf3: Weight; Weight: WightDish WeightBase ItemTriangle ItemSquare ItemStar; " +
            "MapBox: MapBoxTenkey MapHint Item3; MapBoxTenkey: TenkeyBtn0 TenkeyBtn1 TenkeyBtn2 TenkeyBtn3 TenkeyBtn4 TenkeyBtn5 TenkeyOkBtn",
            "item_weight_triangle_s: WeightTriangleObj; item_weight_square_s: WeightSquareObj; item_weight_star_s: WeightStarObj",
            "Item=Item0,Item1,Item2,Item3; ItemBottle=ItemTriangle,ItemSquare,ItemStar; WeightBaseObj=WeightBase; " +
            "TenkeyBtn=TenkeyBtn0,TenkeyBtn1,TenkeyBtn2,TenkeyBtn3,TenkeyBtn4,TenkeyBtn5; Number=Number0,Number1,Number2; " +
            "Lamp=Lamp0,Lamp1; MapHintObj=MapHint; MapBoxTenkeyObj=MapBoxTenkey", build: () =>
            {
                Kit.Make<St3_NeedleAnimation>("WeightAnim", fields: "GM=GameManager");
                // Item0 starts invisible and untappable, and the three weights start inactive with
                // their colliders off.
                Kit.Obj("Item0").GetComponent<SpriteRenderer>().enabled = false;
                Kit.Obj("Item3").SetActive(false);
                foreach (var name in new[] { "Item0", "ItemTriangle", "ItemSquare", "ItemStar" })
                    Kit.Obj(name).GetComponent<Collider2D>().enabled = false;
                foreach (var name in new[] { "ItemTriangle", "ItemSquare", "ItemStar" }) Kit.Obj(name).SetActive(false);
            });
        Kit.Read(32, 33, 34, 35, 36, 37);
        Tap("Shelf0", "Drawer1", "Item0");
        Kit.Read(38);
        Kit.CloseView();
        Tap("Item1");
        Kit.Read(38);
        Tap("Item2");
        Kit.Read(38);

        var needle = Kit.Get<St3_NeedleAnimation>("WeightAnim");
        Tap("Shelf3", "Weight", "WeightBase");
        Kit.Read(39);
        foreach (var (weight, line) in new[] { ("Triangle", 44), ("Square", 45), ("Star", 46) })
        {
            Tap("Weight");
            Kit.Select("item_weight_" + weight.ToLower() + "_s");
            Tap("WightDish");
            Assert.Equal("Needle" + weight, Kit.Get<Animation>("WeightAnim").playing);
            needle.NeedleAnimationEnd();
            Kit.Read(line);
            Tap("Weight", "Item" + weight);
            needle.NeedleAnimationBackEnd();
            Assert.NotEqual(-1, Kit.SlotOf("item_weight_" + weight.ToLower() + "_s"));
            Kit.CloseView();
        }
        Kit.CloseView();

        // Mistake: OK on the wrong code.
        Tap("MapBox", "MapBoxTenkey", "TenkeyOkBtn");
        Kit.Read(262);
        Tap("MapBoxTenkey");
        // Each key press is followed by 0.2 s, and afterwards the third wheel must show the sprite
        // named "p".
        foreach (var key in new[] { 0, 0, 5, 5, 5 })
        {
            Tap("TenkeyBtn" + key);
            Kit.Run(0.2f);
        }
        Assert.Equal("p", Kit.Get<tk2dSprite>("Number2").spriteName);
        Tap("TenkeyOkBtn");
        Kit.Run(1.1f);
        Assert.False(Kit.Obj("Lamp0").activeSelf);
        Tap("Item3");
        Kit.Read(47);
        Kit.Clears();
    }

    [Fact]
    public void Stage4MapTutorialChopsticksAndDiaryClear()
    {
        // The GM_St4 that Load returns is kept so the tutorial presses below can call its handlers
        // directly.
        var gm = Kit.Load<GM_St4>(4, "BG3: Shelf0 Shelf1; BG4: Fence Door Rock", "Shelf0: Item0 Item2; Shelf1: ShelfSlider Item1",
            "item_diary_s: DiaryTenkey0 Bar0 Bar1 Bar2 Bar3 Bar4 Bar5 Diary0 Diary1; item_hashi_s: Hashi; item_hashioki_s: Hashioki",
            "Item=Item0,Item1,Item2; DiaryObj=Diary0,Diary1; DiaryTenkeyObj=DiaryTenkey0,DiaryTenkey1; " +
            "BarObj=Bar0,Bar1,Bar2,Bar3,Bar4,Bar5; BarBtnObj=BarBtn0,BarBtn1,BarBtn2,BarBtn3,BarBtn4,BarBtn5; FenceAnime=Fence",
            build: () => Kit.Obj("Item1").GetComponent<Collider2D>().enabled = false);
        Kit.Read(48, 49, 50, 51, 52, 53, 54, 55);
        Assert.True(Kit.Obj("UpCollider").activeSelf);
        // Each Kit.Press callback runs the UI handler first and then the manager's; after 0.5 s
        // MapBtn can no longer be pressed.
        Kit.Press("MapBtn", () => { Kit.UI.MapBtnPush(); gm.MapBtnPush(); });
        Kit.Run(0.5f);
        Assert.False(Kit.Pressable("MapBtn"));
        Kit.Press("StageBtn3", () => { Kit.UI.MapStageChoice("StageBtn3"); gm.MapStageChoice(); });
        Kit.Run(1.6f);
        Assert.True(Kit.Pressable("GoBtn3"));
        // GoBtn3 is pressable only after the 1.6 s wait; once it ends the tutorial, 1.3 s later
        // the toolbar's StageState is 3 and Arrow2 plays no clip.
        Kit.Press("GoBtn3", () => { Kit.UI.StageArrow("GoBtn3"); gm.TutoEnd(); });
        Kit.Run(1.3f);
        Assert.Equal(3, Kit.ToolB.StageState);
        Assert.Null(Kit.Get<Animation>("Arrow2").playing);

        Tap("Shelf0", "Item0");
        Kit.Read(57);
        // The diary goes to the last slot, Kit.Slots - 1.
        Assert.Equal(Kit.Slots - 1, Kit.SlotOf("item_diary_s"));
        Tap("Item2");
        Kit.Read(59);
        Kit.CloseView();
        // Item1's collider is off in the build, so the slider and its 0.6 s come first.
        Tap("Shelf1", "ShelfSlider");
        Kit.Run(0.6f);
        Tap("Item1");
        Kit.Read(56);
        Kit.CloseView();

        int hashi = Kit.SlotOf("item_hashi_s");
        // Two Slot calls on the chopsticks' slot are made before tapping Hashi; Open in the stage
        // 9 to 12 tests uses the same pair to bring up an unpushed item's view.
        Kit.Slot(hashi);
        Kit.Slot(hashi);
        // Mistake: the chopsticks tapped without their rest in hand.
        Tap("Hashi");
        // Without the rest selected, the chopsticks keep the same slot.
        Assert.Equal(hashi, Kit.SlotOf("item_hashi_s"));
        Kit.Select("item_hashioki_s");
        Tap("Hashi");
        // With the rest selected, item_hashi_s is replaced by item_hashi2_s.
        Assert.Equal(-1, Kit.SlotOf("item_hashi_s"));
        Assert.NotEqual(-1, Kit.SlotOf("item_hashi2_s"));
        Kit.CloseItem();

        Kit.Slot(Kit.Slots - 1);
        Kit.Slot(Kit.Slots - 1);
        Tap("DiaryTenkey0");
        Assert.Equal(58, Kit.Line);
        // Taps per bar in order, giving Bar0 once, Bar1 once, Bar2 twice, Bar3 once, Bar4 twice
        // and Bar5 twice: nine taps before the 1.1 s wait that shows Diary1.
        int[] answer = { 1, 1, 2, 1, 2, 2 };
        for (int i = 0; i < answer.Length; i++)
            for (int k = 0; k < answer[i]; k++) Tap("Bar" + i);
        Kit.Run(1.1f);
        Assert.True(Kit.Obj("Diary1").activeSelf);
        Kit.Read(60);
        Kit.Clears();
    }

    [Fact]
    public void RoomSinkFillsToiletRunsAndTheRestToggles()
    {
        // The close-ups open through GimmicEventBase, which asks GM_Base and NGUIManager: the room stands in the kit.
        Kit.Load<GM_Base>(5, "BG0: Chair Table Trush Sink Toilet Tank Pipe Window Bed_B Bed_T Pillow Hole Poster",
            "Chair: Chair2; Table: TableCenter TableLeft TableRight TableTop; Sink: Tap Cap0 Cap1; Toilet: Code Cover0 Cover1; " +
            "Tank: TankCover; Bed_B: Sheet0 Sheet1; Hole: HoleCover", build: () =>
            {
                // Binds the room's GameManager fields by name; sink_cap, toilet_cover,
                // toilet_water and bed_sheets each take two objects in order.
                Kit.Make<GameManager>("Room", fields: "gimmic_group=GimmicGroup; stage_group=StageGroup; sink_tap=Tap; " +
                    "sink_cap=Cap0,Cap1; sink_water=SinkWater; sink_cap_sprite=SinkFill; toilet_code=Code; toilet_cover=Cover0,Cover1; " +
                    "toilet_water=ToiletWater0,ToiletWater1; tank_cover=TankCover; bed_sheets=Sheet0,Sheet1; bed_pillow=Pillow; " +
                    "hole=HoleOpen; hole_cover=HoleCover");
                // The fill starts fully transparent, and the sink taps below move its alpha
                // between 0 and 1.
                Kit.Get<SpriteRenderer>("SinkFill").color = new Color(1, 1, 1, 0);
            });
        var fill = Kit.Get<SpriteRenderer>("SinkFill");
        Tap("Sink", "Tap");
        Assert.True(Kit.Obj("SinkWater").activeSelf);
        // Turning the tap on shows the water but leaves the fill at alpha 0.
        Assert.Equal(0f, fill.color.a);
        Tap("Cap1");
        Kit.Run(1.1f);
        // Cap1 brings the fill to alpha 1 within 1.1 s, and Cap0 takes it back to 0.
        Assert.Equal(1f, fill.color.a);
        Tap("Cap0");
        Kit.Run(1.1f);
        Assert.Equal(0f, fill.color.a);
        Kit.CloseView();

        Tap("Toilet", "Code");
        // 0.6 s after Code, ToiletWater1 is opaque and Code cannot be tapped.
        Kit.Run(0.6f);
        Assert.Equal(1f, Kit.Get<SpriteRenderer>("ToiletWater1").color.a);
        Assert.False(Kit.Obj("Code").GetComponent<Collider2D>().enabled);
        // 3.7 s later, 4.3 s in all, the water is back to ToiletWater0 and Code is tappable again.
        Kit.Run(3.7f);
        Assert.Equal(1f, Kit.Get<SpriteRenderer>("ToiletWater0").color.a);
        Assert.Equal(0f, Kit.Get<SpriteRenderer>("ToiletWater1").color.a);
        Assert.True(Kit.Obj("Code").GetComponent<Collider2D>().enabled);
        Tap("Cover1");
        Assert.True(Kit.Obj("Cover0").activeSelf);
        Tap("Cover0");
        Assert.True(Kit.Obj("Cover1").activeSelf);
        Kit.CloseView();

        var cover = Kit.Obj("TankCover").transform;
        var rest = cover.localPosition;
        Tap("Tank", "TankCover");
        // The first tap lifts the cover to y 1.58 and tilts it; Unity reports localEulerAngles in
        // 0 to 360, so a tilt of -5 degrees reads 355.
        Assert.Equal(1.58f, cover.localPosition.y);
        Assert.Equal(355f, cover.localEulerAngles.z);
        Tap("TankCover");
        // A second tap puts the cover back at the position saved before the first.
        Assert.Equal(rest, cover.localPosition);
        Kit.CloseView();

        Tap("Bed_B", "Sheet0");
        Assert.True(Kit.Obj("Sheet1").activeSelf);
        Tap("Sheet1");
        Assert.True(Kit.Obj("Sheet0").activeSelf);
        Kit.CloseView();

        // The pillow is tapped from the room without a close-up, and each tap toggles its local y
        // between 3.7 and 0.
        Tap("Pillow");
        Assert.Equal(3.7f, Kit.Obj("Pillow").transform.localPosition.y);
        Tap("Pillow");
        Assert.Equal(0f, Kit.Obj("Pillow").transform.localPosition.y);

        Tap("Hole", "HoleCover");
        Assert.True(Kit.Obj("HoleOpen").activeSelf);
        Assert.False(Kit.Obj("HoleCover").activeSelf);
        // The engine logged no errors anywhere in this test.
        Assert.Empty(Engine.Errors);
    }
}
