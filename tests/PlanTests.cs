/*
 * Tests how a rival picks and changes its vote plan, a VoteOption naming the rival, a partner and
 * a target. Consider replaces myPlan only with a valid option that scores better; InitialPlan
 * builds the first plan from affinities, and Circulate lets other rivals take up a better offer.
 * Every affinities array is indexed by myID: Rowan 0, then Adaro, Borrum, Elsinore and Thorn as 1
 * to 4.
 */
using Xunit;

public class PlanTests
{
    [Fact]
    public void ConsiderTakesOnlyABetterValidOption()
    {
        Play.Day();
        GameManager gm = Play.Gm;
        NPC adaro = Play.Npc("Adaro");
        Character rowan = gm.pretenders[0];
        NPC borrum = Play.Npc("Borrum");
        NPC elsinore = Play.Npc("Elsinore");
        NPC thorn = Play.Npc("Thorn");
        // Adaro likes Borrum (10), is neutral to Elsinore and Rowan (0), and dislikes Thorn (-10);
        // Thorn is out.
        adaro.affinities = new[] { 0, -1, 10, 0, -10 };
        thorn.eliminated = true;
        adaro.myPlan = null;

        // Each of these is invalid: itself as partner, itself as target, the same rival as partner
        // and target, an eliminated partner, and an eliminated target. None may be stored.
        new VoteOption(adaro, adaro, borrum).Consider();
        new VoteOption(adaro, borrum, adaro).Consider();
        new VoteOption(adaro, borrum, borrum).Consider();
        new VoteOption(adaro, thorn, elsinore).Consider();
        new VoteOption(adaro, borrum, thorn).Consider();
        Assert.Null(adaro.myPlan);

        VoteOption first = new VoteOption(adaro, elsinore, rowan);
        first.Consider();
        Assert.Same(first, adaro.myPlan);
        // The first valid option is kept, and the same pair swapped does not replace it.
        new VoteOption(adaro, rowan, elsinore).Consider();
        Assert.Same(first, adaro.myPlan);
        // Partnering Borrum (10) against Elsinore (0) scores higher than the kept option and
        // replaces it.
        VoteOption better = new VoteOption(adaro, borrum, elsinore);
        better.Consider();
        Assert.Same(better, adaro.myPlan);
    }

    [Fact]
    public void InitialPlanWeighsTheLivingAndCirculateSpreadsIt()
    {
        Play.Day();
        GameManager gm = Play.Gm;
        NPC adaro = Play.Npc("Adaro");
        NPC borrum = Play.Npc("Borrum");
        NPC elsinore = Play.Npc("Elsinore");
        NPC thorn = Play.Npc("Thorn");
        gm.roundNum = 2;
        thorn.eliminated = true;
        // With Thorn out, Adaro's best-liked living rival is Borrum (5) and the most disliked is
        // Elsinore (-10); Thorn's 50 is ignored. Rowan is not chosen as partner in round 2.
        adaro.affinities = new[] { 0, -1, 5, -10, 50 };

        adaro.InitialPlan();
        Assert.Equal(new[] { "Borrum", "Elsinore" }, new[] { adaro.myPlan.partner.myName, adaro.myPlan.target.myName });
        Assert.Equal(1, adaro.convoKey);

        borrum.affinities = new[] { 0, 10, -1, 0, 0 };
        // Borrum likes Adaro (10) more than Rowan (0), so Adaro's offer against Elsinore wins
        // Borrum over, while Elsinore, whose plan targets Adaro, keeps her own.
        borrum.myPlan = new VoteOption(borrum, gm.pretenders[0], elsinore);
        VoteOption elsinoresPlan = elsinore.myPlan = new VoteOption(elsinore, borrum, adaro);
        adaro.Circulate();
        Assert.Same(adaro, borrum.myPlan.partner);
        Assert.Same(elsinoresPlan, elsinore.myPlan);
    }

    [Fact]
    public void RowansPairingsCountInTheThirdRound()
    {
        Play.Day();
        GameManager gm = Play.Gm;
        NPC adaro = Play.Npc("Adaro");
        Play.Npc("Elsinore").eliminated = true;
        Play.Npc("Thorn").eliminated = true;
        gm.roundNum = 3;
        // From round 3, Adaro's liking for Rowan (20) makes Rowan its partner, and Borrum, the
        // only other living rival, is the target.
        adaro.affinities = new[] { 20, -1, 0, 0, 0 };

        gm.CirculateNPCs();

        Assert.Equal(new[] { "Rowan", "Borrum" }, new[] { adaro.myPlan.partner.myName, adaro.myPlan.target.myName });
    }

    [Fact]
    public void ARivalAgainstRowanNamesTheOneItLikesLeast()
    {
        Play.Day();
        GameManager gm = Play.Gm;
        NPC adaro = Play.Npc("Adaro");
        adaro.affinities = new[] { 0, -1, 5, -10, -3 };
        // Adaro's real target is Rowan, so when asked it names another rival instead: Elsinore,
        // the lowest at -10.
        adaro.myPlan = new VoteOption(adaro, Play.Npc("Borrum"), gm.pretenders[0]);

        Play.Type("click Adaro", "1");
        Assert.Equal("I believe it is time for Elsinore to go. Can I count on you?", Play.Line);
        Play.Type("1");
        // Agreeing to the named target leaves the real target unchanged.
        Assert.Equal("Rowan", adaro.myPlan.target.myName);

        Play.Npc("Elsinore").eliminated = true;
        // With Elsinore out, Thorn (-3) becomes the least liked and is the name it claims.
        Assert.Equal("Thorn", adaro.TellPlayer());
    }
}
