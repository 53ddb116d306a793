/*
 * Supplies another NPC's dialogue strings through the NPC overrides, following the same pattern as
 * Adaro. Greetings and opinions select one of five affinity bands, and greetings also split on a
 * first versus repeat visit this round. Random picks choose the goodbye and disappointed lines,
 * and SetAffinityPreview fills RPGTalk variable slot 5 from the round and convoKey. Start runs the
 * inherited setup first, then sets the name and the policy, ideology and final-night numbers.
 */
using UnityEngine;

public class Borrum : NPC
{
    // Start is called before the first frame update
    public void Start()
    {
        // Running the inherited setup first means the assignments below overwrite anything it put
        // in the same fields.
        base.Start();
        myName = "Borrum"; //  Character name used for floating text.
        policyNum = 2; // Prioritizes friends
        ideologyNum = 2; // Prioritizes open communion
        // Unlike Adaro, this sets ideologyNum and finalNightNum but leaves personalNum at its
        // inherited or inspector value.
        finalNightNum = 2; // Has two final-night scenes
    }

    public override string GreetingLine()
    {
        // The greeting band comes from the affinity at index 0; GetOpinion reads the same array at
        // the target's myID.
        int greetNum = affinities[0];

        // Comparisons run in ascending order with strict less-than, so the first threshold the
        // value is below wins. A value equal to a threshold moves up a band, and a value at or
        // above liked lands in the last branch.
        if (greetNum < hated)
        {
            // Within each band, spokenToThisRound picks either the opening line or the
            // repeat-visit line.
            if (spokenToThisRound == false)
            {
                return "[expression=Hated]You're on thin sodding ice, <i>pal</i>.";
            }
            else
            {
                return "[expression=Hated-Return]Och. You're not unlike the clapper, lad-- I just can't seem to be rid of you.";
            }
        }
        else if (greetNum < disliked)
        {
            if (spokenToThisRound == false)
            {
                return "[expression=Disliked]You've got a devious look on your face. Pleased with ourselves, are we?";
            }
            else
            {
                return "[expression=Disliked-Return]Well, well. Look who's back for more.";
            }
        }
        else if (greetNum < neutral)
        {
            if (spokenToThisRound == false)
            {
                return "[expression=Neutral]Somethin' on your mind, pal?";
            }
            else
            {
                return "[expression=Neutral-Return]Eh?";
            }
        }
        else if (greetNum < liked)
        {
            if (spokenToThisRound == false)
            {
                return "[expression=Liked]Hullo, hullo. Mind if I pick that big brain of yours?";
            }
            else
            {
                return "[expression=Liked-Return]You look just like this prince I spoke with only a few minutes past. Uncanny.";
            }
        }
        else
        {
            if (spokenToThisRound == false)
            {
                return "[expression=Loved]Ho, my friend! What clever scheme have you cooked up for today?";
            }
            else
            {
                return "[expression=Loved-Return]Couldn't get enough, eh?";
            }
        }

    }

    public override string ProposalLine()
    {
        // TellPlayer's result is inserted verbatim; this method adds only the fixed text around
        // it.
        return "I'm thinkin' " + TellPlayer() + ". That work for you?";
    }

    public override string ProposalAcceptedLine()
    {
        return "[expression=You-Accepted]Glad to hear it, friend.";
    }

    public override string ProposalRejectedLine()
    {
        return "Shame.";
    }

    public override string VotePromptLine()
    {
        return "Don't be shy.";
    }

    public override string VoteAcceptedLine()
    {
        return "[expression=I-Accepted]Aye, why not? Sounds like a good time.";
    }

    public override string VoteRejectedLine()
    {
        return "Nah, pal, I like them more than I like you. Kidding! Kidding. But no.";
    }

    public override string AlreadyVotingLine()
    {
        return "[expression=Already]You read my mind, friend.";
    }

    public override string OpinionPromptLine()
    {
        return "Shoot.";
    }

    // Dialogue to display for each possible target.

    public override string GetOpinion(string target)
    {
        int currentAffinity;

        // FindByName resolves the target before any name check, and the found character's myID
        // selects which affinity entry sets the opinion band.
        currentAffinity = affinities[gm.FindByName(target).myID];

        // Exact, case-sensitive name matches choose a branch. Each branch grades the opinion on
        // the same threshold ladder as the greeting.
        if (target == "Adaro")
        {
            if (currentAffinity < hated)
            {
                return "Elitist prick. He hasn't the foggiest what the common folk of Under-Sky face, and he " +
                    "couldn't make it more plain that he doesn't intend to find out. Hrm, those Serpent's Head " +
                    "fellows have the right idea over there.";
            }
            else if (currentAffinity < disliked)
            {
                return "Why in all the hells did he make such a point of wearing a sword to the High Conclave? " +
                    "I get that he fancies himself a bit of a swashbuckler, but I swear...";
            }
            else if (currentAffinity < neutral)
            {
                return "Even his words swagger. It's mesmerizing. I can't make up my mind if he's a born leader or " +
                    "a conceited idiot. Perhaps both.";
            }
            else if (currentAffinity < liked)
            {
                return "The spitting likeness of a crown prince. It's hard to resist being drawn in by it all, isn't " +
                    "it? Well, I've given up trying, Blight take me.";
            }
            else
            {
                return "My first impression was that he's a bit of a ponce. I still think he's a bit of a ponce, but he's " +
                    "a ponce that I trust. Damn fine fellow.";
            }
        }
        else if (target == "Thorn")
        {
            if (currentAffinity < hated)
            {
                return "Ach, I wish I could just call her a simpleton. But she's a touch too malicious for that. Remind " +
                    "me to never pay Murkenvale a visit, if that's the kind of folk they produce.";
            }
            else if (currentAffinity < disliked)
            {
                return "Not the brightest, is she? I don't mean to be unkind. I'm sure she's perfectly good at whatever " +
                    "she does. Clearly, it ain't politics.";
            }
            else if (currentAffinity < neutral)
            {
                return "You tell me, pal. I can hardly get a word out of her.";
            }
            else if (currentAffinity < liked)
            {
                return "She's a no-nonsense gal. I like that.";
            }
            else
            {
                return "Oho! Two peas in a pod, she and I. None of the posturing and preening that I've seen from the others-- " +
                    "she is who she is, and I admire that. Blight, she's the sister I never had. Don't tell my sister.";
            }
        }
        else if (target == "Elsinore")
        {
            if (currentAffinity < hated)
            {
                return "If I didn't drink already, I'd have to take up the habit just to make it through a conversation " +
                    "with that preening brat. Blight, if the crown lands on her empty little head, I may take a little holiday " +
                    "to the Arboreal City just to jump from the highest bough.";
            }
            else if (currentAffinity < disliked)
            {
                return "Ach, she can't make up her bloody mind about whether to act like she's my mother or my sister. Whichever it is, " +
                    "I don't like it.";
            }
            else if (currentAffinity < neutral)
            {
                return "A little wisp of a thing, ain't she? I half expect a gust of wind to steal her away before I ever figure what she's about.";
            }
            else if (currentAffinity < liked)
            {
                return "Blight, she would be so easy to mock, prissy little princess that she is. It's a shame I like her. She's brighter than " +
                    "she lets on, you know.";
            }
            else
            {
                return "That doe's a gem. We were both weaned on all the pomp and artifice of royalty, she and I, but by some miracle she's endured " +
                    "the pressure without resorting to drink. Really a lovely soul once she's let her guard down.";
            }
        }
        else
        {
            // Names without a branch, this character's own included, fall through to this fixed
            // string.
            return "MISSING";
        }
    }

    public override string BackToGreetLine()
    {
        return "Aye, that's that.";
    }

    public override string BackToOpinionLine()
    {
        return "Eh?";
    }

    public override string GoodbyeLine()
    {
        // The integer overload of Random.Range never returns its upper bound, so the result is 1
        // or 2, an even split between the two goodbyes.
        if (Random.Range(1, 3) == 1)
        {
            return "[expression=Goodbye-A]'Til next time, then.";
        }
        else
        {
            return "[expression=Goodbye-B]Until next time.";
        }
    }

    public override string DisappointedLine()
    {
        // Values 1 to 5 are possible, each with a one-in-five chance; 5 is the only value that
        // reaches the final else.
        int choice = Random.Range(1, 6);

        if (choice == 1)
        {
            return "Dammit.";
        }
        else if (choice == 2)
        {
            return "Shame.";
        }
        else if (choice == 3)
        {
            return "Ach, come on.";
        }
        else if (choice == 4)
        {
            return "Damn.";
        }
        else
        {
            return "Well, that's unfortunate.";
        }
    }

    public override void SetAffinityPreview()
    {
        // Slot 5 of myTalk's variables receives a preview prompt chosen by round and then by
        // convoKey.
        if (gm.roundNum == 1)
        {
            if (convoKey == 1)
            {
                myTalk.variables[5].variableValue = "What are your thoughts on the secession of the Hinterlands?";
            }
            else if (convoKey == 2)
            {
                myTalk.variables[5].variableValue = "I was fortunate enough to visit Rivermoon once, when I was younger.";
            }
        }
        else if (gm.roundNum == 2)
        {
            if (convoKey == 1)
            {
                myTalk.variables[5].variableValue = "As Murkenvale's closest neighbor, are you concerned about the Blight?";
            }
            else if (convoKey == 2)
            {
                myTalk.variables[5].variableValue = "I've heard that the Lifeblood has become polluted of late.";
            }
        }
        else if (gm.roundNum == 3)
        {
            // Round 3 handles only convoKey 1. Other keys here, and rounds other than 1 to 3,
            // write nothing, leaving the slot's earlier text in place.
            if (convoKey == 1)
            {
                myTalk.variables[5].variableValue = "It is said in my country that any taste, no matter how depraved, can be indulged in Rivermoon.";
            }
        }
    }



}
