/*
 * Tests the talks of a day in scene 2: the day's opening, the Elder's menus, and a rival's
 * greeting, plan, vote offers and opinions, together with pause and the cursor lock. Most tests
 * begin with Play.Day, which reads the welcome and leaves the Elder, and then click characters and
 * type 1-based choice numbers. Affinities are indexed by myID with Rowan at 0, and a rival's
 * greeting expression comes from its affinity band for Rowan.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class TalkTests
{
    /// <summary>
    /// These are the first three choices of every rival's greeting; a fourth and fifth (the day's
    /// topic, farewell) follow.
    /// </summary>
    static readonly string[] greetMenu = { "What do you plan for the vote?", "Will you vote with me?", "What do you think of the others?" };

    [Fact]
    public void ADayBeginsWithTheRosterPlansAndTheWelcome()
    {
        Play.Scene(2);
        GameManager gm = Play.Gm;

        Assert.Equal(new[] { "Rowan", "Adaro", "Borrum", "Elsinore", "Thorn" }, gm.pretenders.Select(p => p.myName));
        Assert.Equal(new[] { 0, 1, 2, 3, 4 }, gm.pretenders.Select(p => p.myID));
        foreach (NPC npc in gm.pretenders.Skip(1))
        {
            // Each rival's affinity for itself is -1, and its affinity for each other rival starts
            // within -15 to 5.
            Assert.Equal(-1, npc.affinities[npc.myID]);
            Assert.All(npc.affinities.Where((a, i) => i != 0 && i != npc.myID), a => Assert.InRange(a, -15, 5));
            Assert.Contains(Debug.log, l => l.StartsWith("After making the rounds, " + npc.myName + " is planning to vote with " + npc.myPlan.partner.myName));
            // A rival logs a claim for the player only when its plan targets Rowan, the player.
            Assert.Equal(npc.myPlan.target.myID == 0, Debug.log.Any(l => l.StartsWith("If asked by the player, " + npc.myName + " will claim")));
        }
        Assert.Equal("dayIntro", gm.camAnim.state);
        Assert.True(gm.dayCard.activeSelf);
        Assert.Equal("1", gm.dayCard.transform.Find("Number").GetComponent<Text>().text);
        Assert.Equal("The Elder", Play.Talk.speaker);
        Assert.Equal("Welcome, pretenders, to the High Conclave.", Play.Line);
        Play.Skip();
        Assert.Equal(new[] { "I am ready to vote.", "How does the Conclave work?", "Tell me of the realm.", "Farewell." }, Play.Talk.choices);
    }

    [Fact]
    public void TheEldersMenuReachesEveryLoreTopicAndComesBack()
    {
        Play.Day();
        Play.Type("click Elder");
        Assert.Equal(4, Play.Talk.choices.Count);

        Play.Type("2");
        Play.Skip();
        Assert.Equal(new[] { "I am.", "..." }, Play.Talk.choices);
        Play.Type("2");
        Assert.Equal("As you wish.", Play.Line);

        Play.Type("3");
        Assert.Equal("Never mind.", Play.Talk.choices[3]);
        HashSet<string> topics = new HashSet<string>();
        // Each topic ends in its own menu again: the menu's size, then the topics' choices.
        void Visit(int size, params int[] choices)
        {
            foreach (int c in choices)
            {
                Play.Type(c.ToString());
                topics.Add(Play.Line);
                Play.Skip();
                Assert.Equal(size, Play.Talk.choices.Count);
            }
        }
        // The numbers typed between visits move into and out of the nested lore menus; visiting 4,
        // 4, 3, 2, 1, 2 and 3 topics gives 19.
        Play.Type("1", "1");
        Visit(5, 1, 2, 3, 4);
        Play.Type("5", "2");
        Visit(5, 1, 2, 3, 4);
        Play.Type("5", "3", "2", "1");
        Visit(4, 1, 2, 3);
        Play.Type("4", "2");
        Visit(3, 1, 2);
        Play.Type("3");
        Visit(4, 3);
        Play.Type("4", "3");
        Visit(4, 1, 2);
        Play.Type("3");
        Assert.Equal("That's all for now.", Play.Talk.choices[3]);
        Visit(4, 1, 2, 3);
        Play.Type("4", "4");
        // All 19 recorded opening lines are different, so each topic was reached once.
        Assert.Equal(19, topics.Count);
        Assert.Equal("That's all for now.", Play.Talk.choices[3]);

        Play.Type("4");
        Assert.Equal("As you wish.", Play.Line);
        Play.Type("4");
        // The Elder's farewell is one of two lines.
        Assert.Contains(Play.Line, new[] { "Farewell, Prince.", "I shall await your return." });
        Play.Type("", "click Elder");
        // Coming back to the Elder gives a Greeting- expression and the same four-choice menu.
        Assert.StartsWith("Greeting-", Play.Talk.expression);
        Assert.Equal(4, Play.Talk.choices.Count);
    }

    [Fact]
    public void ARivalGreetsByBandThenAsAReturnAndSaysFarewell()
    {
        Play.Day();
        NPC adaro = Play.Npc("Adaro");
        // A score of exactly neutral falls in the Liked band, as the band test below shows.
        adaro.affinities[0] = adaro.neutral;

        Play.Type("click Adaro");
        Assert.Equal("Adaro", Play.Talk.speaker);
        Assert.Equal("Liked", Play.Talk.expression);
        Assert.Equal(greetMenu, Play.Talk.choices.Take(3));
        Play.Type("5");
        Assert.Contains(Play.Talk.expression, new[] { "Goodbye-A", "Goodbye-B" });
        Play.Type("", "click Adaro");
        // A second greeting in the same round uses the band's Return expression.
        Assert.Equal("Liked-Return", Play.Talk.expression);
    }

    [Fact]
    public void GreetingBandsChangeAtTheirEdges()
    {
        Play.Day();
        NPC thorn = Play.Npc("Thorn");
        // Each pair sits one below and at a threshold. A score equal to a threshold already
        // belongs to the higher band: hated gives Disliked, disliked gives Neutral, neutral gives
        // Liked and liked gives Loved.
        int[] values = { thorn.hated - 1, thorn.hated, thorn.disliked - 1, thorn.disliked, thorn.neutral - 1, thorn.neutral, thorn.liked - 1, thorn.liked };
        string[] bands = { "Hated", "Disliked", "Disliked", "Neutral", "Neutral", "Liked", "Liked", "Loved" };

        for (int i = 0; i < values.Length; i++)
        {
            thorn.affinities[0] = values[i];
            // The spoken flag is cleared so each click gives a first greeting and not its Return
            // form.
            thorn.spokenToThisRound = false;
            Play.Type("click Thorn");
            Assert.Equal(bands[i], Play.Talk.expression);
            Play.Type("5", "");
        }
    }

    [Fact]
    public void ARivalsPlanCanBeRefusedOrAccepted()
    {
        Play.Day();
        NPC adaro = Play.Npc("Adaro");
        Character borrum = Play.Gm.FindByName("Borrum");
        adaro.myPlan = new VoteOption(adaro, borrum, Play.Gm.FindByName("Thorn"));

        Play.Type("click Adaro", "1");
        Assert.Equal("I believe it is time for Thorn to go. Can I count on you?", Play.Line);
        // Refusing leaves the plan unchanged, with Borrum still the partner.
        Play.Type("2");
        Assert.Equal("Well, perhaps we can figure something else out, then.", Play.Line);
        Assert.Same(borrum, adaro.myPlan.partner);

        // Asking again and agreeing makes Rowan the partner against the same target.
        Play.Type("1", "1");
        Assert.Equal("Aha! Excellent.", Play.Line);
        Assert.Equal(new[] { "Rowan", "Thorn" }, new[] { adaro.myPlan.partner.myName, adaro.myPlan.target.myName });
        Assert.Equal(greetMenu, Play.Talk.choices.Take(3));
    }

    [Fact]
    public void ARivalVotesWithRowanByTheScoreOfItsPlan()
    {
        Play.Day();
        NPC adaro = Play.Npc("Adaro");
        // Adaro dislikes Borrum most (-10), likes Elsinore (5), and plans with Borrum against
        // Thorn.
        adaro.affinities = new[] { 0, -1, -10, 5, -5 };
        adaro.myPlan = new VoteOption(adaro, Play.Gm.FindByName("Borrum"), Play.Gm.FindByName("Thorn"));

        Play.Type("click Adaro", "2");
        // The offer lists the other three rivals, then "Never mind."
        Assert.Equal(new[] { "Borrum", "Elsinore", "Thorn", "Never mind." }, Play.Talk.choices);
        // Naming Thorn, the planned target, agrees with the plan and makes Rowan the partner.
        Play.Type("3");
        Assert.Equal("Great minds think alike!", Play.Line);
        Assert.Equal("Rowan", adaro.myPlan.partner.myName);

        // Naming Borrum, the most disliked, is accepted and retargets the plan.
        Play.Type("2", "1");
        Assert.Equal("I accept! Best keep your word, Prince Rowan, for I shall not abide deceit.", Play.Line);
        Assert.Equal("Borrum", adaro.myPlan.target.myName);

        // Naming Elsinore, who is liked, is declined, and the target stays Borrum.
        Play.Type("2", "2");
        Assert.Equal("Alas, I must respectfully decline.", Play.Line);
        Assert.Equal("Borrum", adaro.myPlan.target.myName);

        Play.Type("2", "4");
        Assert.Equal("To other business, then.", Play.Line);
    }

    [Fact]
    public void ARivalGivesOpinionsByBand()
    {
        Play.Day();
        NPC adaro = Play.Npc("Adaro");
        // Thorn's score is set below the hated threshold, so asking about Thorn gives the opinion
        // line for the lowest band.
        adaro.affinities[4] = adaro.hated - 1;

        Play.Type("click Adaro", "3");
        Assert.Equal("Very well. Upon whom shall we speak?", Play.Line);
        Play.Type("3");
        Assert.StartsWith("I remain at a loss", Play.Line);
        Assert.Equal(new[] { "What of another?", "Let us speak of something else." }, Play.Talk.choices);

        Play.Type("1");
        // "What of another?" goes back to the list of rivals.
        Assert.Equal("Yes?", Play.Line);
        Assert.Equal(new[] { "Borrum", "Elsinore", "Thorn", "Never mind." }, Play.Talk.choices);
        Play.Type("3", "2");
        Assert.Equal("To other business, then.", Play.Line);
    }

    [Fact]
    public void TheDaysTopicPleasesTheRivalOnceARound()
    {
        Play.Day();
        NPC adaro = Play.Npc("Adaro");
        // Topic key 1 makes the fourth greeting choice ask about the Hinterlands.
        adaro.convoKey = 1;
        int before = adaro.affinities[0];

        Play.Type("click Adaro");
        Assert.Equal("What are your thoughts on the situation in the Hinterlands?", Play.Talk.choices[3]);
        Play.Type("4");
        Assert.Equal("Rowan", Play.Talk.speaker);
        Assert.Equal("What are your thoughts on the situation in the Hinterlands?", Play.Line);
        // Raising that topic adds 10 to the rival's affinity for Rowan and shows the first
        // reaction object, not the second.
        Assert.Equal(before + 10, adaro.affinities[0]);
        Assert.True(Play.Gm.affinityReactionObj[0].activeSelf);
        Assert.False(Play.Gm.affinityReactionObj[1].activeSelf);

        Play.Type("", "", "click Adaro", "4");
        // The topic works once a round: asked again, the rival moves on, and the affinity stays
        // where it was.
        Assert.Equal("To other business, then.", Play.Line);
        Assert.Equal(before + 10, adaro.affinities[0]);
    }

    [Fact]
    public void PauseStopsTimeAndTalkUntilResumed()
    {
        Play.Day();
        // Choosing farewell leaves a talk on screen for the pause checks below.
        Play.Type("click Adaro", "5");
        GameObject pause = Play.Find("Canvas").transform.Find("PauseMenu").gameObject;
        AudioSource sound = Camera.main.GetComponent<AudioSource>();

        Play.Type("esc");
        Assert.True(pause.activeSelf);
        // The pause menu sets the time scale to 0 until it is resumed.
        Assert.Equal(0f, Time.timeScale);
        Play.Type("click Resume");
        Assert.False(pause.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        // The pause title uses the same material as the day card's number.
        Assert.Same(Play.Gm.dayCard.transform.Find("Number").GetComponent<Text>().material, pause.transform.Find("Paused").GetComponent<Text>().material);

        Play.Type("esc", "");
        // An Enter typed while paused does not end the talk.
        Assert.True(Play.Talk.isPlaying);
        Play.Type("esc");
        Assert.False(pause.activeSelf);
        // The last five sounds are the opening and closing of the pause, with a click for the
        // Resume button between them.
        Assert.Equal(new[] { "openPause", "click", "closePause", "openPause", "closePause" }, sound.played.Skip(sound.played.Count - 5).Select(c => c.name));
    }

    [Fact]
    public void EscapeDoesNotPauseWhileTheCursorIsLocked()
    {
        Play.Start();
        SceneManager.LoadScene(2);
        // Right after the scene loads, the cursor is still hidden, and Escape must neither open
        // the pause menu nor stop time.
        Engine.Frame(0.1f);
        Assert.False(Cursor.visible);

        Input.Press(KeyCode.Escape);
        Engine.Frame(0.1f);

        Assert.False(Play.Find("Canvas").transform.Find("PauseMenu").gameObject.activeSelf);
        Assert.Equal(1f, Time.timeScale);
    }
}
