/*
 * Covers the main menu (scene 0) and the intro (scene 1). Each test restarts the host through
 * Play.Start or Play.Scene and reads either the printed output or the state of the scene's
 * objects. The tests check the cursor lock when the menu loads, the New Game, Options, Quit and
 * credit buttons, the music object kept across scenes, and the intro read line by line or skipped.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests
{
    [Fact]
    public void NewGameHoldsTheCursorThenPlaysTheIntro()
    {
        Play.Start();
        // Play.Start has already opened the menu; loading it again here lets the frames below be
        // counted from this load.
        SceneManager.LoadScene(0);
        Engine.Frame(0.1f);
        Engine.Frame(1.4f);
        // After 1.5 s of frames the cursor is still locked, and by 1.6 s it is visible, so the
        // lock ends between those two times.
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Engine.Frame(0.1f);
        Assert.True(Cursor.visible);
        Animator menu = Play.Find("Menu").GetComponent<Animator>();

        Play.Type("click New Game");

        // New Game plays the menu's out animation and loads the intro, scene 1.
        Assert.Equal("menuOut", menu.state);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void OptionsShowsAndHidesItsPanel()
    {
        Play.Start();
        GameObject panel = Object.FindObjectsOfType<MenuScript>()[0].optionsMenu;

        // Options toggles the panel: the first click shows it and the second hides it.
        Play.Type("click Options");
        Assert.True(panel.activeSelf);
        Play.Type("click Options");
        Assert.False(panel.activeSelf);
    }

    [Fact]
    public void QuitPlaysMenuOutAndQuits()
    {
        Play.Start();

        string screen = Play.Type("click Quit");

        Assert.Equal("menuOut", Play.Find("Menu").GetComponent<Animator>().state);
        // Quitting sets the Application.quit flag and prints a notice instead of ending the test
        // run.
        Assert.True(Application.quit);
        Assert.Contains("(the game quits)", screen);
    }

    [Fact]
    public void EachCreditOpensItsPage()
    {
        Play.Start();
        // Each row pairs a button's name with a word that the printed URL must contain.
        string[,] credits = { { "Twitter", "twitter" }, { "Devin", "designer" }, { "Mack", "composer" }, { "Meaghan", "voice-one" },
            { "Jack", "voice-two" }, { "Alexandra", "voice-three" }, { "Cyrus", "artist" } };

        for (int i = 0; i < credits.GetLength(0); i++)
        {
            Assert.Contains(credits[i, 1], Play.Type("click " + credits[i, 0]));
        }
        // Seven clicks open seven URLs, one for each button.
        Assert.Equal(7, Application.openedURLs.Count);
    }

    [Fact]
    public void TheMusicSurvivesAndIsNotCopied()
    {
        Play.Start();
        GameObject music = GameObject.FindGameObjectsWithTag("Music")[0];

        // Going to scene 1 and back to the menu must leave the first music object in place, with
        // no second copy from the menu's reload.
        SceneManager.LoadScene(1);
        SceneManager.LoadScene(0);
        Engine.Settle();

        Assert.Equal(new[] { music }, GameObject.FindGameObjectsWithTag("Music"));
    }

    [Fact]
    public void TheIntroShowsTheCastleThePretendersAndLoadsTheGame()
    {
        Play.Scene(1);
        GameObject holder = Play.Find("IntroHolder");
        Assert.Equal("introIn", holder.GetComponent<Animator>().state);
        Assert.Equal("When the old High King died, he left no heir.", Play.Line);

        // Three Enters reach the castle, whose line lights the third progress dot while the second
        // stays unlit.
        Play.Type("", "", "");
        Assert.True(Play.Find("Castle").activeSelf);
        Assert.Equal(Color.white, Play.Find("Dot3").GetComponent<UnityEngine.UI.Image>().color);
        Assert.NotEqual(Color.white, Play.Find("Dot2").GetComponent<UnityEngine.UI.Image>().color);
        // Eight more lines bring in all five pretenders, and the last line hides the continue
        // indicator.
        Play.Type("", "", "", "", "", "", "", "");
        foreach (string name in new[] { "Rowan", "Adaro", "Borrum", "Elsinore", "Thorn" })
        {
            Assert.True(Play.Find(name).activeSelf);
        }
        Assert.False(Play.Talk.textUIObj.transform.Find("Indicator").gameObject.activeSelf);

        string screen = Play.Type("");

        Assert.Equal("introOut", holder.GetComponent<Animator>().state);
        // Carriage returns are removed so that the match does not depend on line endings; the last
        // line is followed by the load of scene 2.
        Assert.Contains("The High Conclave awaits.\n== scene 2 loaded ==", screen.Replace("\r", ""));
    }

    [Fact]
    public void SkippingTheIntroLoadsTheGame()
    {
        Play.Scene(1);

        // Skip is clicked after one Enter and loads the game scene, printing the same closing line
        // as reading to the end.
        string screen = Play.Type("", "click Skip");

        Assert.Contains("The High Conclave awaits.\n== scene 2 loaded ==", screen.Replace("\r", ""));
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
    }
}
