/*
 * Drives the game from the final night through the Inner Circle's vote and into the ending scene,
 * then checks the ending's buttons, the music fade and the cinematic timeline types. Each test
 * begins with Play.Start (through Play.Day, Play.Scene or ToBalcony), which reseeds the game's
 * randomness and sends the host's output to a fresh buffer. ToBalcony brings a game to the Elder's
 * balcony talk, and Reveal makes Rowan's case and turns all three council cards. Because
 * WhoWon.winner is static and is read when scene 3 loads, the ending tests set it before loading
 * that scene.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;
using UnityEngine.Timeline;
using Xunit;

public class FinalTests
{
    /// <summary>From the final night to the Elder's talk on the balcony, read to its end.</summary>
    static void ToBalcony()
    {
        // ToFinalNight ends in the rival's talk, whose only choice is "Good night."; "1" takes it,
        // Skip reads the final-day line, and the Enter and second Skip carry the Elder's balcony
        // talk to its end.
        Play.ToFinalNight();
        Play.Type("1");
        Play.Skip();
        Play.Type("");
        Play.Skip();
    }

    /// <summary>Rowan makes his case to the Elder, and the three cards are revealed.</summary>
    static string Reveal()
    {
        Play.Type("click ElderSeat");
        string said = Play.Type((Play.Talk.choices.IndexOf("I have.") + 1).ToString()) + Play.Skip();
        // Clicking the three seat cards in order reveals each juror's vote, and what each click
        // prints is collected for the asserts.
        foreach (string seat in new[] { "Seat1", "Seat2", "Seat3" })
        {
            said += Play.Type("click " + seat + " card");
        }
        // After the last card, Skip reads the verdict through until the talk ends or asks a
        // question.
        return said + Play.Skip();
    }

    [Fact]
    public void TheFinalNightBringsTheRivalsSceneAndTheFinalDay()
    {
        string said = Play.ToFinalNight();
        GameManager gm = Play.Gm;
        NPC rival = gm.FindRival();

        // The day's vote has left one rival beside Rowan, and the announcement names whichever
        // rival FindRival returns.
        Assert.Contains("Two pretenders remain: Prince Rowan and " + rival.myName + ".", said);
        Assert.Equal("Chambers", Program.View());
        Assert.Equal(rival.myName, gm.finalist.sprite.name);
        Assert.Equal(rival.myName, Play.Talk.speaker);
        Assert.Contains("Rowan. Whatever the Circle decides tomorrow", said);
        // The rival's night talk offers a single choice, so typing "1" below can only mean "Good
        // night."
        Assert.Equal(new[] { "Good night." }, Play.Talk.choices);

        Play.Type("1");

        // Three votes, starting from round 1, leave the game in round 4, the final day.
        Assert.Equal(4, gm.roundNum);
        Assert.Equal("Courtyard", Program.View());
        Assert.Equal("The final day has come. The Inner Circle awaits you on the balcony.", Play.Line);

        // No talk of a day's vote is left for the rival or the Elder in the courtyard.
        Play.Type("click " + rival.name, "click Elder");
        // The line is unchanged after both clicks, which shows that neither the rival nor the
        // Elder opens a new talk on the final day.
        Assert.Equal("The final day has come. The Inner Circle awaits you on the balcony.", Play.Line);
    }

    [Fact]
    public void TheInnerCircleHearsRowanAndVotes()
    {
        ToBalcony();
        GameManager gm = Play.Gm;
        Assert.Equal("Balcony", Program.View());
        // Play.Befriend kept every rival from targeting Rowan, so the three eliminated pretenders
        // are all NPCs; the council seats must hold them in roster order and show their portraits.
        NPC[] jurors = gm.pretenders.Where(c => c.eliminated).Cast<NPC>().ToArray();
        Assert.Equal(jurors, gm.councils.Select(c => c.myNPC));
        Assert.Equal(jurors.Select(j => j.myName), gm.councils.Select(c => c.myImage.sprite.name));

        int before = jurors[0].affinities[0];
        Play.Type("click Seat1");
        Assert.Equal(jurors[0].myName, Play.Talk.speaker);
        // A juror who voted against Rowan greets him as Disliked, and any other juror as Neutral.
        Assert.Equal(jurors[0].votedAgainst.Contains(gm.pretenders[0]) ? "Disliked" : "Neutral", Play.Talk.expression);
        // Single requires exactly one persuasion choice; its wording differs by juror, so either
        // opening is accepted.
        string persuade = Play.Talk.choices.Single(c => c.StartsWith("I did what") || c.StartsWith("I will listen"));
        Play.Type((Play.Talk.choices.IndexOf(persuade) + 1).ToString());
        // Persuading a juror once raises its affinity for Rowan by exactly affinityConvo.
        Assert.Equal(before + gm.affinityConvo, jurors[0].affinities[0]);
        Play.Type("click Seat1");
        // A second visit gives only the already-heard line and does not raise the affinity again.
        Assert.Equal("I have heard your case, Rowan.", Play.Line);
        // Enter closes that line; Seats 2 and 3 are then answered by number without checking which
        // choice each number is.
        Play.Type("", "click Seat2", "3", "click Seat3", "2");
        Play.Type("click ElderSeat");
        // "Not yet." ends the Elder's talk without turning the cards, so the vote can still wait.
        Play.Type((Play.Talk.choices.IndexOf("Not yet.") + 1).ToString());
        Assert.False(Play.Talk.isPlaying);

        string said = Reveal();

        Assert.Contains("Then let the Inner Circle choose between Prince Rowan and " + gm.FindRival().myName + ".", said);
        Assert.True(gm.rival.gameObject.activeSelf);
        Assert.Contains("[Seat1 card] Rowan", said);
        Assert.Contains("Hail Rowan of Windy Moor, High King!", said);
        // Rowan's befriended jurors all back him, which the game records as "Unanimous"; build
        // index 3 is the ending scene.
        Assert.Equal("Unanimous", WhoWon.winner);
        Assert.Equal(3, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void TheCircleCountsTwoVotesAsASplitAndFewerAsTheRivalsWin()
    {
        // Each pass calls ToBalcony, which restarts the host, so the two counts run on separate
        // games.
        foreach (int forRowan in new[] { 2, 1 })
        {
            ToBalcony();
            GameManager gm = Play.Gm;
            NPC rival = gm.FindRival();
            for (int i = 0; i < 3; i++)
            {
                NPC juror = gm.councils[i].myNPC;
                // Rowan's score of 0 beats a rival score of -1, so the first forRowan jurors
                // prefer Rowan; for the rest both scores are 0. With forRowan = 2, jurors 0 and 1
                // back Rowan and juror 2 ties, which goes to the rival, giving "Split"; with
                // forRowan = 1 the rival wins.
                juror.affinities[0] = 0;
                // A tie goes to the rival.
                juror.affinities[rival.myID] = i < forRowan ? -1 : 0;
            }

            // The case made again opens the cards again; each juror's vote still counts once.
            Play.Type("click ElderSeat");
            // The case is made and Seat1 revealed once here; Reveal then makes it again and clicks
            // Seat1 a second time, and the result must still match three single votes.
            Play.Type((Play.Talk.choices.IndexOf("I have.") + 1).ToString());
            Play.Skip();
            Play.Type("click Seat1 card");
            string said = Reveal();

            // Two of three votes for Rowan are reported as "Split", and one vote makes the rival
            // the winner.
            string winner = forRowan == 2 ? "Split" : rival.myName;
            Assert.Equal(winner, WhoWon.winner);
            Assert.Contains(forRowan == 2 ? "Hail Rowan" : "Hail " + rival.myName + ", the new sovereign", said);
            Assert.Equal(3, SceneManager.GetActiveScene().buildIndex);
        }
    }

    [Fact]
    public void TheFinalNightsSceneFollowsTheRivalsBand()
    {
        Play.Day();
        GameManager gm = Play.Gm;
        NPC thorn = Play.Npc("Thorn");
        foreach (string name in new[] { "Adaro", "Borrum", "Elsinore" })
        {
            Play.Npc(name).eliminated = true;
        }
        // One score is above and one at each of Thorn's liked and hated thresholds. A score of
        // liked + 1 gives the Loved scene and liked gives Neutral; hated gives Neutral and hated -
        // 1 gives Hated, so both thresholds are exclusive here.
        int[] scores = { thorn.liked + 1, thorn.liked, thorn.hated, thorn.hated - 1 };
        string[] scenes = { "Loved", "Neutral", "Neutral", "Hated" };

        for (int i = 0; i < scores.Length; i++)
        {
            thorn.affinities[0] = scores[i];
            // Thorn is the only rival left standing, so the final night is started directly with
            // Thorn as rival; Settle runs the game until it waits for input.
            gm.StartFinalNight();
            Engine.Settle();
            Assert.Equal(scenes[i], Play.Talk.expression);
        }
    }

    [Fact]
    public void TheEndingShowsTheResult()
    {
        WhoWon.winner = "Unanimous";
        Play.Scene(3);
        EndingScript ending = Object.FindObjectsOfType<EndingScript>()[0];
        Assert.Equal("endingIn", ending.anim.state);
        // The "Unanimous" result shows Rowan's portrait and the line of his crowning.
        Assert.Equal("Rowan", ending.winnerImage.sprite.name);
        Assert.Equal("Rowan of Windy Moor was crowned High King.", Play.Line);

        Play.Type("", "", "");
        // After three more lines Rowan's squad is shown; one further line hides the continue
        // indicator, and only the fifth progress dot is white.
        Assert.True(ending.mySquad.activeSelf);
        Play.Type("");
        Assert.False(Play.Talk.textUIObj.transform.Find("Indicator").gameObject.activeSelf);
        Assert.Equal(new[] { false, false, false, false, true }, Play.Find("Dots").GetComponentsInChildren<UnityEngine.UI.Image>().Select(d => d.color.Equals(Color.white)));

        WhoWon.winner = "Thorn";
        Play.Scene(3);
        ending = Object.FindObjectsOfType<EndingScript>()[0];
        Assert.Equal("Thorn", ending.winnerImage.sprite.name);
        Play.Type("", "", "");
        // For a rival winner, the same three lines leave the squad hidden, and the winner's
        // portrait fades out.
        Assert.False(ending.mySquad.activeSelf);
        Assert.Equal("pretenderFadeOut", ending.winnerImage.GetComponent<Animator>().state);
    }

    [Fact]
    public void RestartAndMenuLeaveTheEnding()
    {
        WhoWon.winner = "Split";
        Play.Scene(3);
        Animator anim = Object.FindObjectsOfType<EndingScript>()[0].anim;
        Play.Type("click Restart");
        // Restart plays the ending's out animation and loads scene 2, the game scene.
        Assert.Equal("endingOut", anim.state);
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);

        Play.Scene(3);
        Play.Type("click Menu");
        // Menu returns to scene 0, the main menu.
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void TheMusicFadesOutWhenAnEndingStarts()
    {
        Play.Day();
        GameManager gm = Play.Gm;
        AudioSource wind = gm.windSource;
        AudioSource ambient = gm.ambientSource;

        // After StartPlayEnding, twelve frames of 0.1 s give 1.2 s for the fade to finish.
        gm.StartPlayEnding();
        for (int i = 0; i < 12; i++)
        {
            Engine.Frame(0.1f);
        }

        // The original wind and ambient sources are deactivated, and the GameManager's fields now
        // point to new clones whose volume is 0.
        Assert.False(wind.gameObject.activeSelf);
        Assert.False(ambient.gameObject.activeSelf);
        Assert.Equal(new[] { "Wind(Clone)", "Ambient(Clone)" }, new[] { gm.windSource.name, gm.ambientSource.name });
        Assert.Equal(new[] { 0f, 0f }, new[] { gm.windSource.volume, gm.ambientSource.volume });
        Assert.Equal("masterFadeOut", gm.fadeAnim.state);
    }

    [Fact]
    public void TheCinematicClipPlaysACopyOfItsTemplate()
    {
        RPGTalkCinematicClip clip = new RPGTalkCinematicClip();

        // The clip is given a default PlayableGraph and a null owner; the playable it returns must
        // carry a behaviour.
        ScriptPlayable<RPGTalkCinematicBehaviour> playable = (ScriptPlayable<RPGTalkCinematicBehaviour>)clip.CreatePlayable(new PlayableGraph(), null);

        Assert.NotNull(playable.GetBehaviour());
        // The behaviour must be a separate object from the clip's template.
        Assert.NotSame(clip.template, playable.GetBehaviour());
        Assert.Equal(ClipCaps.None, clip.clipCaps);
        // The track must accept RPGTalkCinematicClip clips and bind to an RPGTalk.
        Assert.Equal(typeof(RPGTalkCinematicClip), typeof(RPGTalkCinematicTrack).GetCustomAttribute<TrackClipTypeAttribute>().inspectedType);
        Assert.Equal(typeof(RPGTalk), typeof(RPGTalkCinematicTrack).GetCustomAttribute<TrackBindingTypeAttribute>().type);
    }
}
