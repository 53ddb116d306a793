/*
 * Drives the Elder NPC. Start plays the day intro with the mouse locked, then opens the welcome
 * section. After that, each menu pick reaches OnMadeChoice as a node id and a zero-based option
 * index. Most picks open another talk section by its start and end labels. The ready, elim and
 * madeCase nodes instead hand a game-manager method to myTalk.callback, which leads into voting,
 * vote display and the final reveal. Greeting and goodbye lines start with an expression tag and
 * pick their wording at random.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Elder : NPC
{
    // Start is called before the first frame update
    void Start()
    {
        base.Start();

        myName = "The Elder";

        StartCoroutine(CheckForIntro());
    }

    /// <summary>
    /// The mouse stays disabled for the whole intro: 2 s before the banner shows and 4.5 s more
    /// after it. The welcome section therefore starts about 6.5 s after Start.
    /// </summary>
    IEnumerator CheckForIntro()
    {
        gm.DisableMouse();
        gm.camAnim.Play("dayIntro");

        yield return new WaitForSeconds(2);

        gm.bannerAnim.gameObject.SetActive(true);

        yield return new WaitForSeconds(4.5f);

        gm.EnableMouse();

        // Index 0 is the value passed to SetTalking for the Elder here, in FinalTalk and in
        // ElderProxy.
        SetTalking(0);

        myTalk.NewTalk("welcome-start", "welcome-end");
    }

    public void FinalTalk() {
        SetTalking(0);

        myTalk.NewTalk("jury-start", "jury-end");
    }

    /// <summary>
    /// An id with no case, or a num no branch tests, such as home with 4, falls through with no
    /// effect.
    /// </summary>
    public override void OnMadeChoice(string id, int num)
    {
        switch (id)
        {
            case "home":
                if (num == 0)
                {
                    myTalk.NewTalk("ready-start", "ready-end");
                }
                else if (num == 1)
                {
                    // variables[0] is filled in before NewTalk so the next section shows this
                    // text, whether an exit label here or a rival's name in madeCase.
                    myTalk.variables[0].variableValue = "...";
                    myTalk.NewTalk("works-start", "works-end");
                }
                else if (num == 2)
                {
                    myTalk.variables[0].variableValue = "Never mind.";
                    myTalk.NewTalk("lore-start", "lore-end");
                }
                else if (num == 3)
                {
                    Goodbye();
                }
                break;

            case "ready":
                if (num == 0)
                {
                    myTalk.NewTalk("readied-start", "readied-end");

                    UnityEvent unityEvent = new UnityEvent();

                    // PrepareToVote is not called here; it is assigned as the talk's callback
                    // after the readied section starts, so voting follows that dialogue.
                    unityEvent.AddListener(gm.PrepareToVote);
                    myTalk.callback = unityEvent;
                }
                else if (num == 1)
                {
                    BackToGreet();
                }
                break;

            case "elim":
				// The candidate names sit in variables[1] onward, so option num maps to
				// variables[num + 1]. For example, num 1 reads variables[2]. The name is turned
				// back into an NPC through FindByName.
				NPC targetNPC = gm.FindByName(myTalk.variables[num + 1].variableValue) as NPC;
                // CouncilProxy.Talk checks this entry later to choose its jury script.
                targetNPC.votedAgainst.Add(gm.pretenders[0]);

                Debug.Log("Rowan casts his vote for <b>" + targetNPC.myName + "</b>.");
                // Besides the log line, gm.PlayerVoted stores the target's name.
                gm.PlayerVoted = targetNPC.myName;

                // Rowan dislikes this person now
                targetNPC.affinities[0] -= gm.affinityDamage;

                // Index 0 is skipped because it is the voter. A pretender whose plan targets the
                // same NPC gains affinitySynergy toward index 0. One partnered with index 0 but
                // aiming elsewhere loses affinityConvo. That loss is skipped if the pretender is
                // the target itself, or if the target's own plan aims at index 0.
                for (int i = 1; i < gm.pretenders.Length; i++)
                {
                    NPC adjacentNPC = gm.pretenders[i] as NPC;

                    if (adjacentNPC.myPlan.target.myID == targetNPC.myID)
                    {
                        adjacentNPC.affinities[0] += gm.affinitySynergy;
                    }

                    if (adjacentNPC.myPlan.partner.myID == 0 && 
                        adjacentNPC.myPlan.target.myID != targetNPC.myID &&
                        adjacentNPC.myID != targetNPC.myID &&
                        targetNPC.myPlan.target.myID != 0)
                    {
                        adjacentNPC.affinities[0] -= gm.affinityConvo;
                    }
                }

                // No NewTalk is started here; ShowNPCVotes is attached as the callback of the talk
                // already running.
                UnityEvent voteEvent = new UnityEvent();

                voteEvent.AddListener(gm.ShowNPCVotes);
                myTalk.callback = voteEvent;
                break;

            case "madeCase":
                if (num == 0)
                {
                    // Only option 0 reacts. It sets SetupFinalReveal as the callback and puts
                    // FindRival's name into variables[0] before the reveal section opens.
                    UnityEvent madeCaseEvent = new UnityEvent();

                    madeCaseEvent.AddListener(gm.SetupFinalReveal);
                    myTalk.callback = madeCaseEvent;

                    myTalk.variables[0].variableValue = gm.FindRival().myName;
                    myTalk.NewTalk("reveal-start", "reveal-end");
                }
                break;

            case "lore":
                // Every lore answer shares this exit label, so it is set once before branching.
                myTalk.variables[0].variableValue = "That's all for now.";

                if (num == 0)
                {
                    myTalk.NewTalk("places-start", "places-end");
                }
                else if (num == 1)
                {
                    myTalk.NewTalk("powers-start", "powers-end");
                }
                else if (num == 2)
                {
                    myTalk.NewTalk("history-start", "history-end");
                }
                else if (num == 3)
                {
                    BackToGreet();
                }
                break;

            // The sections form a menu tree. The last option of each submenu reopens its parent:
            // places, powers and history return to lore; kingdoms and domains return to places;
            // faiths and orgs return to powers; royal returns to history; lore's last option goes
            // back to the greeting.
            case "places":
                if (num == 0)
                {
                    myTalk.NewTalk("kingdoms-start", "kingdoms-end");
                }
                else if (num == 1)
                {
                    myTalk.NewTalk("domains-start", "domains-end");
                }
                else if (num == 2)
                {
                    myTalk.NewTalk("lore-start", "lore-end");
                }
                break;

            case "kingdoms":
                if (num == 0)
                {
                    myTalk.NewTalk("eveningstar-start", "eveningstar-end");
                }
                else if (num == 1)
                {
                    myTalk.NewTalk("glimmergreen-start", "glimmergreen-end");
                }
                else if (num == 2)
                {
                    myTalk.NewTalk("murkenvale-start", "murkenvale-end");
                }
                else if (num == 3)
                {
                    myTalk.NewTalk("rivermoon-start", "rivermoon-end");
                }
                else if (num == 4)
                {
                    myTalk.NewTalk("places-start", "places-end");
                }
                break;

            case "domains":
                if (num == 0)
                {
                    myTalk.NewTalk("arboreal-start", "arboreal-end");
                }
                else if (num == 1)
                {
                    myTalk.NewTalk("hinterlands-start", "hinterlands-end");
                }
                else if (num == 2)
                {
                    myTalk.NewTalk("oversea-start", "oversea-end");
                }
                else if (num == 3)
                {
                    myTalk.NewTalk("windy-start", "windy-end");
                }
                else if (num == 4)
                {
                    myTalk.NewTalk("places-start", "places-end");
                }
                break;

            case "powers":
                if (num == 0)
                {
                    myTalk.NewTalk("faiths-start", "faiths-end");
                }
                else if (num == 1)
                {
                    myTalk.NewTalk("orgs-start", "orgs-end");
                }
                else if (num == 2)
                {
                    myTalk.NewTalk("blight-start", "blight-end");
                }
                else if (num == 3)
                {
                    myTalk.NewTalk("lore-start", "lore-end");
                }
                break;

            case "faiths":
                if (num == 0)
                {
                    myTalk.NewTalk("diarchy-start", "diarchy-end");
                }
                else if (num == 1)
                {
                    myTalk.NewTalk("goodmother-start", "goodmother-end");
                }
                else if (num == 2)
                {
                    myTalk.NewTalk("hidden-start", "hidden-end");
                }
                else if (num == 3)
                {
                    myTalk.NewTalk("powers-start", "powers-end");
                }
                break;

            case "orgs":
                if (num == 0)
                {
                    myTalk.NewTalk("serpents-start", "serpents-end");
                }
                else if (num == 1)
                {
                    myTalk.NewTalk("wardens-start", "wardens-end");
                }
                else if (num == 2)
                {
                    myTalk.NewTalk("powers-start", "powers-end");
                }
                break;

            case "history":
                if (num == 0)
                {
                    myTalk.NewTalk("ash-start", "ash-end");
                }
                else if (num == 1)
                {
                    myTalk.NewTalk("oldking-start", "oldking-end");
                }
                else if (num == 2)
                {
                    myTalk.NewTalk("royal-start", "royal-end");
                }
                else if (num == 3)
                {
                    myTalk.NewTalk("lore-start", "lore-end");
                }
                break;

            case "royal":
                if (num == 0)
                {
                    myTalk.NewTalk("castle-start", "castle-end");
                }
                else if (num == 1)
                {
                    myTalk.NewTalk("conclave-start", "conclave-end");
                }
                else if (num == 2)
                {
                    myTalk.NewTalk("circle-start", "circle-end");
                }
                else if (num == 3)
                {
                    myTalk.NewTalk("history-start", "history-end");
                }
                break;
        }
    }

    public override string BackToGreetLine()
    {
        return "[expression=Goodbye-A]As you wish.";
    }

    public override string GreetingLine()
    {
        // Integer Random.Range excludes its upper bound, so 1 to 4 yields 1, 2 or 3, each equally
        // likely, and the final else covers only 3.
        int choice = UnityEngine.Random.Range(1, 4);

        if (choice == 1)
        {
            return "[expression=Greeting-A]At your service.";
        }
        else if (choice == 2)
        {
            return "[expression=Greeting-B]Hail.";
        }
        else
        {
            return "[expression=Greeting-C]Hail, Prince Rowan. How may I be of service?";
        }
    }

    public override string GoodbyeLine()
    {
        // Range(1, 3) yields only 1 or 2, an even split between the two farewells.
        int choice = UnityEngine.Random.Range(1, 3);

        if (choice == 1)
        {
            return "[expression=Goodbye-B]Farewell, Prince.";
        }
        else
        {
            return "[expression=Goodbye-C]I shall await your return.";
        }
    }
}
