using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Stages 13 to 16 played from the start fade to the clear button, each with one mistake the stage answers.</summary>
public class Stages13to16Tests
{
    const string Diary = "item_diary_s: Diary0 Diary1; ";

    static T Load<T>(int n, string rooms, string views, string items, string fields, System.Action build = null) where T : GM_Base
    {
        return Kit.Load<T>(n, rooms, views, Diary + items, fields, build: () =>
        {
            Kit.Get<UISprite>("LeftBtn");
            Kit.Get<UISprite>("RightBtn");
            build?.Invoke();
        });
    }

    /// <summary>Puts an object into a view with the given children under it, shown or hidden as the scene has it.</summary>
    static void Under(string obj, string view, bool active, params string[] children)
    {
        Kit.Obj(obj).transform.parent = Kit.View(view).transform;
        foreach (var child in children) Kit.Obj(child).transform.parent = Kit.Obj(obj).transform;
        Kit.Obj(obj).SetActive(active);
    }

    static string Names(string name, int count) { return string.Join(",", Enumerable.Range(0, count).Select(i => name + i)); }

    /// <summary>Taps each button the given times, waiting out the keypad's lock after each tap.</summary>
    static void Dial(params (string button, int times)[] taps)
    {
        foreach (var (button, times) in taps)
            for (int i = 0; i < times; i++) { Kit.Tap(button); Kit.Run(0.15f); }
    }

    static void See(int line)
    {
        Assert.Equal(line, Kit.Line);
        Kit.CloseText();
    }

    static void Enlarge(string item) { Kit.Select(item); Kit.Select(item); }

    [Fact]
    public void Stage13OpensTheDoorJoinsTheCompassAndOpensTheShelfBoxBy412()
    {
        Load<GM_St13>(13, "BG7: Item0 Shelf0 SokoShelf Rock",
            "Shelf0: Item1 Item2; SokoShelf: SokoShelfBox; SokoShelfBox: ShelfBoxHint SokoShelfBoxTenkey Item3; ShelfBoxHint: ; " +
            "SokoShelfBoxTenkey: TenkeyBtn0 TenkeyBtn1 TenkeyBtn2 TenkeyBtn3 TenkeyBtn4 TenkeyBtn5 TenkeyOkBtn; " +
            "Board: BoardNail0 BoardNail1 BoardNail2 BoardNail3",
            "item_memo_03_s: Circle0 Circle1; item_compass_s: Compass; item_pencil_s: Pencil",
            "Item=" + Names("Item", 4) + "; Circleobj=Circle0,Circle1; TenkeyBtn=" + Names("TenkeyBtn", 6) + "; Number=" + Names("Number", 3) +
            "; Lamp=Lamp0,Lamp1; BaseSwich=BaseSwich0; SokoShelfBoxTenkeyObj=SokoShelfBoxTenkey; ShelfBoxHintObj=ShelfBoxHint",
            () => Under("SokoShelfBoxOpenObj", "SokoShelfBox", false, "Item3"));
        Kit.Run(2.7f);
        Assert.False(Kit.Obj("DoorObj").activeSelf);
        See(157);
        See(158);
        Kit.Tap("Item0");
        See(95);
        Kit.Tap("Shelf0");
        Kit.Tap("Item1");
        See(161);
        Kit.Tap("Item2");
        See(160);
        Enlarge("item_compass_s");
        Kit.Select("item_pencil_s");
        Kit.Tap("Compass");
        See(162);
        Enlarge("item_memo_03_s");
        Kit.Select("item_compass_02_s");
        Kit.Tap("Circle0");
        Kit.Tap("Circle1");
        Kit.Run(0.9f);
        Assert.Equal(1f, Kit.Get<SpriteRenderer>("Circle1").color.a);
        See(163);
        Kit.CloseView();

        Kit.Tap("SokoShelf");
        Kit.Tap("SokoShelfBox");
        Kit.Tap("ShelfBoxHint");
        See(159);
        Kit.Tap("SokoShelfBoxTenkey");
        Kit.Tap("TenkeyOkBtn");
        See(262);
        Kit.Tap("SokoShelfBoxTenkey");
        Dial(("TenkeyBtn3", 6), ("TenkeyBtn1", 1), ("TenkeyBtn2", 2), ("TenkeyOkBtn", 1));
        Assert.Equal("412", string.Concat(Enumerable.Range(0, 3).Select(i => Kit.Get<tk2dSprite>("Number" + i).spriteName)));
        Kit.Run(1f);
        Assert.True(Kit.Obj("Lamp1").activeSelf);
        Kit.Tap("Item3");
        See(164);
        Kit.Run(1.1f);
        Assert.True(Kit.Cleared);
        Assert.Empty(Engine.Errors);
    }
}
