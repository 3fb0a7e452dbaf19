using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The stand-in's scene is global, so the tests run one at a time, each on a fresh scene.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One test a job of shared/JOBS.md, each on the example's level, driven as the round drives it.
/// </summary>
public class JobTests
{
    [Fact]
    public void MainMenu() {
        SceneManager.LoadScene(0);
        MainMenuController menu = Level.BuildMenu();
        Engine.Frame();
        Assert.Equal("start button: selected", Engine.printed.Last());
        menu.ShowCredits(true);
        Assert.True(menu.creditsScreen.activeSelf);
        Assert.Equal("credits back button: selected", Engine.printed.Last());
        menu.ShowCredits(false);
        Assert.False(menu.creditsScreen.activeSelf);
        Assert.Equal("start button: selected", Engine.printed.Last());
        menu.StartNewGame();
        Assert.Equal(1, SceneManager.loadedScene);
        menu.QuitGame();
        Assert.Equal("application quits", Engine.printed.Last());
    }
}
