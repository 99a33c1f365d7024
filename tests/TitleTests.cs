/*
 * Tests that begin on the title scene, because the base constructor is told not to issue "start".
 * They cover starting with a click sound, toggling the description panel, the delayed quit, and a
 * single sound manager kept across scene loads.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class TitleTests : GameTest
{
    public TitleTests() : base(false)
    {
    }

    [Fact]
    public void StartClicksAndLoadsTheGame()
    {
        Host.Command("start");
        Assert.Contains("♪ Click 1", Said());
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
        Assert.True(Host.Awaited());
    }

    [Fact]
    public void DescriptionOpensAndClosesOnTheNextPress()
    {
        var title = Object.FindObjectOfType<TitleFunc>();
        Host.Command("description");
        Assert.True(title.description.activeSelf);
        Host.Command("description");
        Assert.False(title.description.activeSelf);
    }

    [Fact]
    public void QuitEndsHalfASecondAfterTheClick()
    {
        Object.FindObjectOfType<TitleFunc>().Btn_GameQuit();
        Assert.Contains("♪ Click 1", Said());
        // No quit after 29 frames, but a quit by 32, which brackets the delay.
        Frames(29);
        Assert.False(Application.QuitRequested);
        Frames(3);
        Assert.True(Application.QuitRequested);
    }

    [Fact]
    public void OneSoundManagerIsKeptAcrossScenes()
    {
        var first = SoundManager.instance;
        Host.Command("start");
        Host.Command("title");
        // Returning to the title must not leave a second manager; the only one found is the first.
        Assert.Same(first, SoundManager.instance);
        Assert.Same(first, Object.FindObjectOfType<SoundManager>());
    }
}
