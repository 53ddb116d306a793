/*
 * Supplies Elsinore's dialogue lines, one override for each step of the shared NPC conversation
 * code. Many lines start with an expression tag. Greetings and opinions choose from five tiers by
 * testing an affinity score against hated, disliked, neutral and liked, in that order; the first
 * threshold the score is below wins, and anything else is Loved. Greetings also switch to a
 * shorter return line once spokenToThisRound is set. SetAffinityPreview writes a round-specific
 * conversation starter into talk variable 5.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class Elsinore : NPC
{
    // Start is called before the first frame update
    public void Start()
    {
        base.Start();

        // These are assigned after base.Start, so any values NPC's setup gives them are replaced,
        // and that setup cannot see her name.
        myName = "Elsinore";
        policyNum = 2;
        ideologyNum = 2;
    }

    public override string GreetingLine()
    {
        // affinities[0] is her score toward index 0, who is addressed as Rowan. For example, a
        // score equal to disliked fails the first two tests and, if it is below neutral, gets the
        // Neutral line.
        int affinity = affinities[0];

        if (affinity < hated)
        {
            if (spokenToThisRound == false)
            {
                // The return variants are used once spokenToThisRound is set, giving a shorter
                // line on repeat visits in the same round.
                return "[expression=Hated]<i>Tsch</i>. What fresh insult have you come to deliver, Rowan?";
            }
            else
            {
                return "[expression=Hated-Return]Good heavens, what do you want this time?";
            }
        }
        else if (affinity < disliked)
        {
            if (spokenToThisRound == false)
            {
                return "[expression=Disliked]To the point, if you please, and quickly. There's no sense in wasting my time, nor yours.";
            }
            else
            {
                return "[expression=Disliked-Return]Back again?";
            }
        }
        else if (affinity < neutral)
        {
            if (spokenToThisRound == false)
            {
                return "[expression=Neutral]Blessings of the Goodmother be upon you.";
            }
            else
            {
                return "[expression=Neutral-Return]Blessings.";
            }
        }
        else if (affinity < liked)
        {
            if (spokenToThisRound == false)
            {
                return "[expression=Liked]Blessings, Rowan. How can I help you?";
            }
            else
            {
                return "[expression=Liked-Return]Has something changed?";
            }
        }
        else
        {
            if (spokenToThisRound == false)
            {
                return "[expression=Loved]Oh, Rowan! How does the day find you, dear friend?";
            }
            else
            {
                return "[expression=Loved-Return]Blessings upon you, Rowan.";
            }
        }
    }

    public override string ProposalLine()
    {
        // TellPlayer's result is spliced in as the name of her vote target.
        return "I shall continue to reflect, but for the moment I have resolved to cast my vote against " + TellPlayer() + ". Will you join me, Rowan?";
    }

    public override string ProposalAcceptedLine()
    {
        return "[expression=You-Accepted]Wonderful. I knew I could rely on you, dear.";
    }

    public override string ProposalRejectedLine()
    {
        return "Oh! Very well, then.";
    }

    public override string VotePromptLine()
    {
        return "Speak your mind.";
    }

    public override string VoteAcceptedLine()
    {
        return "[expression=I-Accepted]Yes, I can do that. Mother forgive me.";
    }

    public override string VoteRejectedLine()
    {
        return "Ooh... I don't think so.";
    }

    public override string AlreadyVotingLine()
    {
        return "[expression=Already]Yes, that's the plan, Rowan.";
    }

    public override string OpinionPromptLine()
    {
        return "Mm-hmm? Go on.";
    }

    public override string GetOpinion(string target)
    {
        // The affinity is indexed by the myID that FindByName returns for the name. Only Adaro,
        // Thorn and Borrum have lines; any other name, her own included, falls through to MISSING.
        int affinity = affinities[gm.FindByName(target).myID];

        if (target == "Adaro")
        {
            if (affinity < hated)
            {
                return "Let me make myself perfectly clear on Adaro. Under no circumstances whatsoever should he be allowed to attain the High Kingship.";
            }
            else if (affinity < disliked)
            {
                return "It's quite obvious that he thinks he's the Mother's gift to all creatures, women especially. I beg to differ.";
            }
            else if (affinity < neutral)
            {
                return "I must give him points for confidence, at least. Beyond that, we shall have to see.";
            }
            else if (affinity < liked)
            {
                return "He's a bold fellow and he certainly knows what he wants. I can respect that.";
            }
            else
            {
                return "Adaro, the dashing leopard prince of Eveningstar... he's a vision, isn't he? When folk picture a young High King, he must be what they imagine. I can scarce untangle my tongue for him, but... he and I, we both understand the true weight of leadership. We have that bond.";
            }
        }
        else if (target == "Thorn")
        {
            if (affinity < hated)
            {
                return "Oh, Mother above! I wouldn't trust that bumpkin to find the dull end of a needle, let alone wear the Ironwood Crown.";
            }
            else if (affinity < disliked)
            {
                return "Poor thing. She's clearly not cut out for politics. I truly wonder what kind of place Murkenvale is, producing a representative like her.";
            }
            else if (affinity < neutral)
            {
                return "She's really got a way with words, hasn't she? I jest, of course.";
            }
            else if (affinity < liked)
            {
                return "I do believe we're getting along. It's nice to have another woman's perspective here, even if it <i>is</i> largely conveyed through grunts and grimaces.";
            }
            else
            {
                return "I've become quite charmed by her, really. Though we certainly have our differences when it comes to disposition, I rather adore her directness. I find it... refreshing.";
            }
        }
        else if (target == "Borrum")
        {
            if (affinity < hated)
            {
                return "He's a fat oaf. Oh! Excuse me. I disagree strongly with his idea of governance. That's what I meant to say.";
            }
            else if (affinity < disliked)
            {
                return "I feel that we haven't very much in common, sadly. His administrative philosophy seems as loose as his manners.";
            }
            else if (affinity < neutral)
            {
                return "That remains to be seen. He certainly has some... interesting ideas.";
            }
            else if (affinity < liked)
            {
                return "Favorable, I should say. I think he's a bit of an acquired taste, but there's a practical wit about him that I've warmed to.";
            }
            else
            {
                return "Oh, Borrum! He's a barrel of laughs, really-- to borrow a quaint expression of his. Deceptively shrewd, too. We've made a plan to have some drinks and watch the stars from the tower tonight, if you'd care to join.";
            }
        }

        // This is reached for any target without a branch above.
        return "MISSING";
    }

    public override string BackToGreetLine()
    {
        return "I see.";
    }

    public override string BackToOpinionLine()
    {
        return "Oh, yes?";
    }

    public override string GoodbyeLine()
    {
        // Range(1, 3) returns only 1 or 2, so each farewell has even odds.
        int choice = UnityEngine.Random.Range(1, 3);

        if (choice == 1)
        {
            return "[expression=Goodbye-A]May She watch over you.";
        }
        else
        {
            return "[expression=Goodbye-B]Farewell.";
        }
    }

    public override string DisappointedLine()
    {
        // Range(1, 6) yields 1 to 5, so the final else covers only 5 and each line has a
        // one-in-five chance.
        int choice = UnityEngine.Random.Range(1, 6);

        if (choice == 1)
        {
            return "Oh, mercy.";
        }
        else if (choice == 2)
        {
            return "Oh dear.";
        }
        else if (choice == 3)
        {
            return "Ah. I see.";
        }
        else if (choice == 4)
        {
            return "How unfortunate.";
        }
        else
        {
            return "So be it.";
        }
    }

    /// <summary>
    /// convoKey picks the starter within a round. Rounds 1 and 2 handle keys 1 and 2, round 3 only
    /// key 1. Any other round or key leaves variable 5 holding whatever it had before.
    /// </summary>
    public override void SetAffinityPreview()
	{
        if (gm.roundNum == 1)
        {
            if (convoKey == 1)
            {
                myTalk.variables[5].variableValue = "The legendary Arboreal City-- is it you who rules it?";
            }
            else if (convoKey == 2)
            {
                myTalk.variables[5].variableValue = "Truly tragic, the circumstances that have brought us here.";
            }
        } else if (gm.roundNum == 2) {
            if (convoKey == 1)
            {
                myTalk.variables[5].variableValue = "I noticed that you introduced yourself yesterday as 'Second Light', not as Princess.";
            }
            else if (convoKey == 2)
            {
                myTalk.variables[5].variableValue = "Your mother's largesse is spoken of even in Windy Moor.";
            }
        } else if (gm.roundNum == 3) {
			if (convoKey == 1)
			{
				myTalk.variables[5].variableValue = "Do you ever have doubts about all this Goodmother business?";
			}
		}
    }
}
