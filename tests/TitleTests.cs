/*
 * Loads the Title scene, advances Engine by set time steps and checks the fade, the loading bar,
 * the banner and the background cycle. It then calls GoStageSelect and GoStage together and
 * asserts that StageSelect loads exactly once.
 */
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class TitleTests
{
    [Fact]
    public void TitleFadesDrawsCyclesAndLoadsStageSelectOnce()
    {
        var loads = 0;
        Engine.Register("Title", Scenes.Title);
        // Counting each StageSelect load lets a double transition show up as 2.
        Engine.Register("StageSelect", () => loads++);
        Engine.Load("Title");
        var fade = Scenes.Find<UISprite>("FeadOutBG");
        Engine.Run(0.4f);
        Assert.False(fade.gameObject.activeSelf);
        Assert.True(GameObject.Find("ActPackage").activeSelf);
        Engine.Run(0.6f);
        Assert.Equal(1f, Scenes.Find<UI2DSprite>("Bar0").fillAmount);
        Assert.Contains("下段バナー", Scenes.Find<AdManager>("AdManager").Banners);

        var backgrounds = Enumerable.Range(0, 3).Select(i => Scenes.Find<UI2DSprite>("BG" + i)).ToArray();
        Engine.Run(7.2f);
        Assert.Equal(new[] { false, true, false }, backgrounds.Select(b => b.enabled));

        var title = Scenes.Find<Title>("Title");
        title.GoStageSelect();
        // Both calls back to back must still give one load.
        title.GoStage();
        Engine.Run(1.2f);
        Assert.Equal("StageSelect", Application.loadedLevelName);
        Assert.Equal(1, loads);
    }
}
