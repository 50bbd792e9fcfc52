using UnityEngine;
using Xunit;

/// <summary>The jobs that all stages share, through GM_Base in stage 2's scene.</summary>
public class SharedStageTests
{
    static GM_St2 Load(System.Action build = null)
    {
        return Kit.Load<GM_St2>(2, "BG0: Item0", "Ivy: IvyUp MedicineBoxTenkey Item1", build: build);
    }

    [Fact]
    public void StartFadesInShowsTheChapterThenOpensTaps()
    {
        var gm = Load(() =>
        {
            Kit.Obj("CutinCollider", "CutinCollider");
            Kit.Make<NGUI_Cutin>("Cutin", fields: "Cutin=Cutin; Label=CutinLabel; Collider=CutinCover");
        });
        Assert.Equal("第二章", Kit.Get<UILabel>("CutinLabel").text);
        Assert.False(gm.FeadCollider.activeSelf);
        Assert.Contains("BGM", AudioController.Log);
        Assert.Contains("上段バナー", Kit.Get<AdManager>("AdManager").Banners);
        Assert.Equal("2", Kit.Get<UISprite>("Num0").spriteName);
        Assert.Equal(23, Kit.Line);
        Kit.CloseText();
        Assert.Equal(24, Kit.Line);
        Kit.CloseText();
        Kit.Run(0.5f);
        Assert.Equal(25, Kit.Line);
        Kit.CloseText(); Kit.CloseText(); Kit.CloseText();
        Kit.Run(0.5f);
        Kit.Tap("Ivy");
        Assert.True(Kit.View("Ivy").activeSelf);
        Kit.Tap("IvyUp");
        Assert.Equal(28, Kit.Line);
        Kit.CloseText();
        Assert.False(Kit.View("Ivy").activeSelf);
    }
}
