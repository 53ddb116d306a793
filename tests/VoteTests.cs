/*
 * Tests a day's vote from the Elder's question to the reveal and its result: the count, reactions,
 * affinity changes, ties and Rowan's own elimination. ToElim brings the talk to the question of
 * whom Rowan votes out, and SetVotes may then overwrite the rivals' votes before Rowan chooses.
 * RevealAll clicks each clickable card and returns what those clicks print.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class VoteTests
{
    /// <summary>Readies the vote with the Elder, to the question of whom Rowan votes out.</summary>
    static void ToElim()
    {
        Play.Type("click Elder", "1", "1");
        Play.Skip();
    }

    /// <summary>The votes cast against each, by name, as the council counts them.</summary>
    static void SetVotes(params string[] targets)
    {
        // Every votedAgainst list is cleared first, so only the votes given here are counted.
        GameManager gm = Play.Gm;
        foreach (Character c in gm.pretenders)
        {
            c.votedAgainst.Clear();
        }
        for (int i = 0; i < targets.Length; i++)
        {
            // The vote at position i comes from pretenders[i + 1], so the names are cast in order
            // by Adaro, Borrum, Elsinore and Thorn.
            gm.FindByName(targets[i]).votedAgainst.Add(gm.pretenders[i + 1]);
        }
    }

    static string RevealAll()
    {
        string said = "";
        foreach (string card in Program.Clickable().Keys)
        {
            said += Play.Type("click " + card);
        }
        return said;
    }

    [Fact]
    public void TheVoteCountsRevealsAndEliminates()
    {
        Play.Day();
        Play.Befriend();
        GameManager gm = Play.Gm;
        NPC adaro = Play.Npc("Adaro");
        NPC borrum = Play.Npc("Borrum");

        Play.Type("click Elder", "1");
        Assert.Equal(new[] { "I am.", "Not yet." }, Play.Talk.choices);
        Play.Type("1");
        Assert.Equal("Very well. To the council, then.", Play.Line);
        Play.Type("");
        Assert.Equal("Council", Program.View());
        // The council shows the four rivals in roster order, and Rowan's vote offers the same four
        // names.
        Assert.Equal(new[] { "Adaro", "Borrum", "Elsinore", "Thorn" }, gm.voters.Select(v => v.myImage.sprite.name));
        Play.Skip();
        Assert.Equal(new[] { "Adaro", "Borrum", "Elsinore", "Thorn" }, Play.Talk.choices);

        // After planning is done, Borrum's plan is changed to partner Rowan against Thorn, so
        // Rowan's vote for Adaro lets Borrum down.
        borrum.myPlan = new VoteOption(borrum, gm.pretenders[0], Play.Npc("Thorn"));
        int before = adaro.affinities[0];
        Play.Type("1");
        // The rival Rowan votes against loses affinityDamage from its score for him and records
        // Rowan among its accusers.
        Assert.Equal(before - gm.affinityDamage, adaro.affinities[0]);
        Assert.Contains(gm.pretenders[0], adaro.votedAgainst);

        string screen = RevealAll();
        foreach (VoteProxy v in gm.voters)
        {
            // Each card names its voter's planned target, and Rowan's card names Adaro.
            Assert.Contains("[" + v.name + " card] " + v.myNPC.myPlan.target.myName, screen);
        }
        Assert.Contains("[RowanCard] Adaro", screen);
        Text reaction = gm.voters[1].reactionText;
        // Only Borrum, the second voter, shows a reaction, and its text is not empty.
        Assert.True(reaction.gameObject.activeSelf);
        Assert.NotEqual("", reaction.text);

        Character loser = gm.pretenders.Single(c => c.eliminated);
        Play.Type("");
        Assert.Contains("<b>" + loser.myName + "</b>", Play.Line);
        Play.Skip();
        Assert.Equal(2, gm.roundNum);
        Assert.Equal("2", gm.dayCard.transform.Find("Number").GetComponent<Text>().text);
        // The eliminated pretender is moved off screen to y = -100, and the next day's card reads
        // 2.
        Assert.Equal(-100, loser.transform.position.y);
        // Seven planning lines: four rivals planned on day 1 and three on day 2.
        Assert.Equal(7, Debug.log.Count(l => l.StartsWith("After making the rounds")));

        Play.Befriend();
        ToElim();
        Assert.True(gm.eliminateds[0].gameObject.activeSelf);
        Assert.Equal(loser.myName, gm.eliminateds[0].myImage.sprite.name);
        // On day 2, the first Inner Circle seat shows the eliminated pretender, and Rowan can vote
        // for only the three rivals left.
        Assert.Equal(3, Play.Talk.choices.Count);
        // Reactions from the previous vote are hidden again.
        Assert.All(gm.voters, v => Assert.False(v.reactionText.gameObject.activeSelf));
    }

    [Fact]
    public void AffinityForRowanFallsEachRoundMoreWhereHeDidNotSpeak()
    {
        Play.Day();
        Play.Befriend();
        NPC[] npcs = Play.Gm.pretenders.Skip(1).Cast<NPC>().ToArray();
        int[] before = npcs.Select(n => n.affinities[0]).ToArray();
        Play.Type("click Adaro", "5", "");

        ToElim();
        // By the time of the vote, each rival Rowan did not speak to has lost 5 for him, and
        // Adaro, whom he spoke to, has lost nothing.
        Assert.Equal(new[] { 0, -5, -5, -5 }, npcs.Select((n, i) => n.affinities[0] - before[i]));
        Play.Type("2");
        before = npcs.Select(n => n.affinities[0]).ToArray();
        RevealAll();
        Play.Skip();

        Assert.Equal(2, Play.Gm.roundNum);
        // When the round changes, every rival still in play loses another 5; before is indexed by
        // myID - 1, since Rowan is not in npcs.
        Assert.All(npcs.Where(n => !n.eliminated).Select(n => n.affinities[0] - before[n.myID - 1]), d => Assert.Equal(-5, d));
    }

    [Fact]
    public void RowanVotedOutLosesToTheBestLikedRival()
    {
        Play.Day();
        foreach (NPC npc in Play.Gm.pretenders.Skip(1))
        {
            npc.affinities[0] = -100;
            // Every rival hates Rowan and plans against him; Elsinore's own entry stays -1 while
            // every other rival's liking for her is 50, which makes her the best liked.
            npc.affinities[3] = npc.myName == "Elsinore" ? -1 : 50;
            npc.InitialPlan();
        }

        ToElim();
        Play.Type("1");
        RevealAll();
        Play.Type("");
        Assert.Equal("<b>Rowan</b>, you have been eliminated. Please take your seat on the Inner Circle.", Play.Line);
        string screen = Play.Skip();

        // Once Rowan is out, Elsinore, the best-liked rival, wins outright and the ending scene
        // loads.
        Assert.Contains("log: <b>Elsinore wins</b>", screen);
        Assert.Equal("Elsinore", WhoWon.winner);
        Assert.Equal(3, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void ATieIsBrokenAtRandomAmongTheMostVoted()
    {
        Play.Day();
        ToElim();
        // Adaro and Borrum receive two votes each; Rowan's vote for Elsinore keeps the tie at two
        // and two.
        SetVotes("Borrum", "Adaro", "Borrum", "Adaro");

        Play.Type("3");
        RevealAll();

        Assert.Equal("The votes are tied.", Play.Line);
        Play.Type("");
        Character loser = Play.Gm.pretenders.Single(c => c.eliminated);
        // The Elder picks one of the two most voted at random, so either may be the one
        // eliminated.
        Assert.Contains(loser.myName, new[] { "Adaro", "Borrum" });
        Assert.Equal("I choose <b>" + loser.myName + "</b> for elimination. " + loser.myName + ", please take your seat on the Inner Circle.", Play.Line);
    }

    [Fact]
    public void OnlyPartnersRowanLetDownReact()
    {
        Play.Day();
        GameManager gm = Play.Gm;
        ToElim();
        Character rowan = gm.pretenders[0];
        NPC adaro = Play.Npc("Adaro");
        NPC borrum = Play.Npc("Borrum");
        NPC elsinore = Play.Npc("Elsinore");
        // All three plans make Rowan the partner: Adaro against Elsinore, Borrum against Thorn,
        // and Elsinore against Rowan himself.
        adaro.myPlan = new VoteOption(adaro, rowan, elsinore);
        borrum.myPlan = new VoteOption(borrum, rowan, Play.Npc("Thorn"));
        elsinore.myPlan = new VoteOption(elsinore, rowan, rowan);

        // Rowan votes for Thorn, keeping his word to Borrum and breaking it to Adaro.
        Play.Type("4");
        RevealAll();

        // Only Adaro reacts; Elsinore, whose plan names Rowan as target, shows no reaction
        // although Rowan did not vote as she planned.
        Assert.Equal(new[] { true, false, false, false }, gm.voters.Select(v => v.reactionText.gameObject.activeSelf));
        Assert.NotEqual("", gm.voters[0].reactionText.text);
    }
}
