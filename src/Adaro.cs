/*
 * Supplies one NPC's dialogue strings by overriding NPC's hooks. Greetings and opinions choose one
 * of five bands by comparing an affinity value against the inherited hated, disliked, neutral and
 * liked thresholds in ascending order. Greetings also switch on spokenToThisRound. Goodbye and
 * disappointed lines are picked with UnityEngine.Random. SetAffinityPreview writes a prompt into
 * RPGTalk variable slot 5, chosen by round number and convoKey. Start runs the inherited setup,
 * then sets the name and two numeric settings.
 */
using UnityEngine;

// Script for Adaro's behavior and dialogue.

public class Adaro : NPC
{

    // Start is called before the first frame update
    public void Start()
    {
        // The inherited setup runs first, so the assignments below are written after it and
        // override anything it set in the same fields.
        base.Start();
        myName = "Adaro"; //  Character name used for floating text.
        policyNum = 2; // Prioritizes friends
        // Only policyNum and personalNum are set here; other NPC settings, such as ideologyNum,
        // keep their inherited or inspector values.
        personalNum = 2;
    }

    public override string GreetingLine()
    {
        // Index 0 of affinities drives the greeting band; GetOpinion reads the same array at a
        // character's myID.
        int greetNum = affinities[0];

        // Bands are tested lowest first with strict less-than. A value exactly equal to a
        // threshold therefore falls into the next band up, and anything at or above liked takes
        // the final else. This relies on hated < disliked < neutral < liked, or a middle band can
        // never be reached.
        if (greetNum < hated)
        {
            // Each band has a first-greeting line and a repeat line, switched on whether this NPC
            // has already been spoken to this round.
            if (spokenToThisRound == false)
            {
                // The bracketed expression prefix is returned as part of the string, so whatever
                // displays these lines receives it together with the text.
                return "[expression=Hated]Choose your words carefully today, Prince.";
            }
            else
            {
                return "[expression=Hated-Return]Indecisive little fellow, aren't you?";
            }
        }
        else if (greetNum < disliked)
        {
            if (spokenToThisRound == false)
            {
                return "[expression=Disliked]Go on, out with it.";
            }
            else
            {
                return "[expression=Disliked-Return]I would advise you to cut to the chase this time.";
            }
        }
        else if (greetNum < neutral)
        {
            if (spokenToThisRound == false)
            {
                return "[expression=Neutral]What is it that you wish to discuss, Rowan of Windy Moor?";
            }
            else
            {
                return "[expression=Neutral-Return]Yes?";
            }
        }
        else if (greetNum < liked)
        {
            if (spokenToThisRound == false)
            {
                return "[expression=Liked]I believe we can come to an arrangement that will benefit us both.";
            }
            else
            {
                return "[expression=Liked-Return]Hello again.";
            }
        }
        else
        {
            if (spokenToThisRound == false)
            {
                return "[expression=Loved]Ah, there you are, my friend. If we are of the same mind, then I think our course of action today is clear, is it not?";
            }
            else
            {
                return "[expression=Loved-Return]<i>[Adaro greets you with a wink that is anything but clandestine.]</i>";
            }
        }
    }

    public override string ProposalLine()
    {
        // Whatever TellPlayer returns is spliced unchanged between the two fixed pieces of text.
        return "I believe it is time for " + TellPlayer() + " to go. Can I count on you?";
    }

    public override string ProposalAcceptedLine()
    {
        return "[expression=You-Accepted]Aha! Excellent.";
    }

    public override string ProposalRejectedLine()
    {
        return "Well, perhaps we can figure something else out, then.";
    }

    public override string VotePromptLine()
    {
        return "Ha! Against whom shall we conspire?";
    }

    public override string VoteAcceptedLine()
    {
        return "[expression=I-Accepted]I accept! Best keep your word, Prince Rowan, for I shall not abide deceit.";
    }

    public override string VoteRejectedLine()
    {
        return "Alas, I must respectfully decline.";
    }

    public override string AlreadyVotingLine()
    {
        return "[expression=Already]Great minds think alike!";
    }

    public override string OpinionPromptLine()
    {
        return "Very well. Upon whom shall we speak?";
    }

    // Dialogue to display for each possible target.

    public override string GetOpinion(string target)
    {
        int currentAffinity;

        // The affinity lookup goes through FindByName before any name comparison, so it runs even
        // for a target with no branch below. The found character's myID selects the affinity
        // entry.
        currentAffinity = affinities[gm.FindByName(target).myID];

        // Names are matched with exact, case-sensitive string equality. Each branch grades the
        // opinion on the same five-band ladder as GreetingLine.
        if (target == "Thorn")
        {
            if (currentAffinity < hated)
            {
                return "I remain at a loss as to why that backwoods churl is still here. " +
                    "This is the High Conclave, for Diarchs' sake; matters of state are at hand, " +
                    "yet she continues to behave as if we're merely rubbing elbows around a hunter's pot.";
            }
            else if (currentAffinity < disliked)
            {
                return "She's clearly out of her element here. I almost pity her, really.";
            }
            else if (currentAffinity < neutral)
            {
                return "Hard to get any sort of read on her, to be frank. If I manage to muster " +
                    "a full sentence from her before I die, it will have been a life well lived.";
            }
            else if (currentAffinity < liked)
            {
                return "I'll admit that I was a bit put off by her temperament at first, but she seems to have " +
                    "her wits about her, really. Just not much of a talker.";
            }
            else
            {
                return "Thorn has... quite grown on me. I rather look forward to having her as an advisor, if she'd be " +
                    "willing.";
            }
        }
        else if (target == "Borrum")
        {
            if (currentAffinity < hated)
            {
                return "Do you jest? That coarse, leering oaf? Gah, he makes my skin crawl.";
            }
            else if (currentAffinity < disliked)
            {
                return "It's nothing personal, really, but there's just something rather <i>off</i> about " +
                    "Borrum, don't you agree? I can't quite bring myself to trust him.";
            }
            else if (currentAffinity < neutral)
            {
                return "Oh, I don't know. I'm not sure if we quite need another drunk for a High King, but " +
                    "he's pleasant enough.";
            }
            else if (currentAffinity < liked)
            {
                return "I suppose he's rather disarming. I feel as if I could have a drink or three with him, at least.";
            }
            else
            {
                return "Ha! That chunky little furball? I've comprehensively enjoyed his company these past few days, the " +
                    "boisterous sot.";
            }
        }
        else if (target == "Elsinore")
        {
            if (currentAffinity < hated)
            {
                return "Mark my words, long-ears, don't trust that fickle creature for a second. She's the worst kind of woman-- " +
                    "she'll draw you close with-- with bashful smiles and soft words, use you, and discard you like so much chaff.";
            }
            else if (currentAffinity < disliked)
            {
                return "I'm beginning to think that there isn't much of anything behind those big, vacuous eyes of hers after all.";
            }
            else if (currentAffinity < neutral)
            {
                return "That's a good question, really. I'm still trying to puzzle out whether that naive idealism of hers is an act or not.";
            }
            else if (currentAffinity < liked)
            {
                return "She seems rather clever. I'm quite enjoying matching wits with her thus far.";
            }
            else
            {
                return "Diarchs above, that doe is everything a High Queen should be. Gentle yet firm, " +
                    "passionate yet pragmatic... I suppose I sound rather smitten, ha!";
            }
        }
        else
        {
            // Any target other than the three named above, this character's own name included,
            // gets this fixed fallback text.
            return "MISSING";
        }
    }

    public override string BackToGreetLine()
    {
        return "To other business, then.";
    }

    public override string BackToOpinionLine()
    {
        return "Yes?";
    }

    public override string GoodbyeLine()
    {
        // The int overload of UnityEngine.Random.Range excludes its upper bound, so this returns 1
        // or 2 and each goodbye has an even chance.
        if (Random.Range(1, 3) == 1)
        {
            return "[expression=Goodbye-A]We shall speak again soon.";
        }
        else
        {
            return "[expression=Goodbye-B]Until we speak next.";
        }
    }

    public override string DisappointedLine()
    {
        // Integer Range(1, 6) yields 1 through 5, so each line has a one-in-five chance; only 5
        // reaches the final else.
        int choice = Random.Range(1, 6);

        if (choice == 1)
        {
            return "How disappointing.";
        }
        else if (choice == 2)
        {
            return "A mistake.";
        }
        else if (choice == 3)
        {
            return "Tsk, tsk.";
        }
        else if (choice == 4)
        {
            return "Pathetic.";
        }
        else
        {
            return "A fool's gambit.";
        }
    }

    public override void SetAffinityPreview()
    {
        // The prompt is chosen by round and then by convoKey, and written into slot 5 of the
        // RPGTalk variables.
        if (gm.roundNum == 1)
        {
            if (convoKey == 1)
            {
                myTalk.variables[5].variableValue = "What are your thoughts on the situation in the Hinterlands?";
            }
            else if (convoKey == 2)
            {
                myTalk.variables[5].variableValue = "I understand your kingdom is struggling with an insurgent element of late.";
            }
        }
        else if (gm.roundNum == 2)
        {
            // Round 2 has only a convoKey 1 case. For key 2 here, and for any round or key not
            // listed, nothing is written and the slot keeps its previous text.
            if (convoKey == 1)
            {
                myTalk.variables[5].variableValue = "Do you know how to use that sword of yours, or is it just for show?";
            }
        }
        else if (gm.roundNum == 3)
        {
            if (convoKey == 1)
            {
                myTalk.variables[5].variableValue = "I've heard stories about your father...";
            }
            else if (convoKey == 2)
            {
                myTalk.variables[5].variableValue = "If I may ask, how did you get that scar?";
            }
        }
    }

}
