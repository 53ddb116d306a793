/*
 * Runs one playthrough of the elimination game. It collects the pretenders from charHolder and
 * seeds NPC affinities, then steps through rounds of NPC circulation, voting, tie checking and
 * elimination until either the player is voted out or one rival is left for the final council.
 * Index 0 of pretenders is treated as the player and every other index as an NPC, and myID equals
 * that index, which is how charImages, affinities and the voter, eliminated and council cards line
 * up. Phases are chained through masterTalk.callback: each phase sets the callback that starts the
 * next one when its dialogue ends. Transitions lock the cursor, and Update opens the pause menu
 * only while the cursor is unlocked.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;


public class GameManager : MonoBehaviour
{
    [Header("Parameters")]
    public int roundNum = 1;
    public bool doIntro = true;
    public bool doAffinityReactions = true;
    [Header("References")]
    public RPGTalk masterTalk;
    public GameObject[] affinityReactionObj;
    public Transform charHolder;
    public Elder myElder;
    public Character[] pretenders;
    public Sprite[] charImages;
    public VoteProxy[] voters;
    public GameObject playerCard;
    Button playerCardButton;
    Text playerCardText;
    public string PlayerVoted;
    public EliminatedProxy[] eliminateds;

    public CouncilProxy[] councils;

    [HideInInspector]
    public int finalNightKey = 1;
    [System.NonSerialized]
    public int affinityDamage = 25;
    [System.NonSerialized]
    public int affinitySynergy = 10;
    [System.NonSerialized]
    public int affinityConvo = 10;
    [System.NonSerialized]
    public int affinityInflation = 5;


    /// <summary>
    /// Characters with the top vote count in CheckForTie; after a tie is broken it holds one entry,
    /// which EndVote reads as the eliminated character.
    /// </summary>
    List<Character> losers;

    public Image rival;
    public Image finalist;

    [HideInInspector]
    public Animator camAnim;
    /// <summary>
    /// Count of vote cards revealed this round through RevealPlayerVote and VoteRevealed; reset in
    /// ExplainVote.
    /// </summary>
    int votesRevealed;
    /// <summary>
    /// Final council tallies, reset in EndVote and SetupFinalReveal and read by PickWinner.
    /// </summary>
    int finalVotesRevealed;
    int finalVotesForPlayer;

    public GameObject dayCard;
    Text dayText;
    [HideInInspector]
    public Animator bannerAnim;

    [HideInInspector]
    public Animator fadeAnim;

    GameObject pauseMenu;
    GameObject optionsMenu;
    AudioSource mySource;
    public AudioClip openPause;
    public AudioClip closePause;
    public Toggle fontToggle;
    bool isPaused;

    #region Sprites
    public Sprite affIcon;
    public Sprite infoIcon;
    public Sprite readyIcon;
    public Sprite rulesIcon;
    public Sprite leaveIcon;
    public Sprite writeIcon;
    #endregion

    public AudioSource windSource;
    public AudioSource ambientSource;
    void Start()
    {
        // Both the animator and the audio source come from the main camera, so the scene's main
        // camera must carry both components.
        camAnim = Camera.main.GetComponent<Animator>();
        mySource = Camera.main.GetComponent<AudioSource>();

        // UI lookups go by child name, and MasterFade, PauseMenu and OptionsMenu must be siblings
        // of dayCard; renaming any of these objects breaks Start.
        playerCardText = playerCard.transform.Find("Text").GetComponent<Text>();
        playerCardButton = playerCard.GetComponent<Button>();

        dayText = dayCard.transform.Find("Number").GetComponent<Text>();
        dayText.text = "1";
        bannerAnim = dayCard.GetComponent<Animator>();

        fadeAnim = dayCard.transform.parent.Find("MasterFade").GetComponent<Animator>();

        pauseMenu = dayCard.transform.parent.Find("PauseMenu").gameObject;

        optionsMenu = dayCard.transform.parent.Find("OptionsMenu").gameObject;

        isPaused = false;

        losers = new List<Character>();

        // GetPretenders must run first, because RandomizeAffinities sizes each affinity array from
        // pretenders.Length.
        GetPretenders();
        RandomizeAffinities();
        
        // Deferred to the end of the frame, so the first CirculateNPCs runs after every Start
        // called this frame, including the NPCs' own.
        StartCoroutine("StartCirculate");
    }

    void Update()
    {
        // Escape always closes an open pause menu, but opens one only while the cursor is visible
        // and unlocked, so it cannot interrupt the transitions that call DisableMouse.
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            if (isPaused)
            {
                Resume();
            }
            else
            {
                if (Cursor.visible && Cursor.lockState == CursorLockMode.None)
                {
                    Pause();
                }
            }
        }
    }

    /// <summary>
    /// Fills pretenders from charHolder's children in hierarchy order and sets each myID to its
    /// index, so child order decides who is index 0 and which charImages entry belongs to whom.
    /// </summary>
    void GetPretenders()
    {
        int children = charHolder.childCount;
        pretenders = new Character[children];
        for (int i = 0; i < children; i++)
        {
            pretenders[i] = charHolder.GetChild(i).GetComponent<Character>();
            pretenders[i].myID = i;
        }
    }

    /// <summary>
    /// Random.Range with int bounds excludes the upper one, so affinities toward others run from
    /// -15 to 5, and an NPC's own slot gets -1. Characters that are not NPCs get no array.
    /// </summary>
    void RandomizeAffinities()
    {
        for (int i = 0; i < pretenders.Length; i++)
        {
            Character c = pretenders[i];
            if (c is NPC)
            {
                NPC myNPC = c as NPC;
                myNPC.affinities = new int[pretenders.Length];
                for (int j = 0; j < pretenders.Length; j++)
                {
                    if (j != i)
                    {
                        myNPC.affinities[j] = Random.Range(-15, 6);
                    }
                    else
                    {
                        myNPC.affinities[j] = -1;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Every remaining NPC makes an initial plan, then all remaining NPCs circulate three times
    /// over, each pass seeing the others' state as updated by the previous one.
    /// </summary>
    public void CirculateNPCs()
    {
        foreach(Character c in pretenders)
        {
            if(c is NPC && !c.eliminated)
            {
                (c as NPC).InitialPlan();
            }
        }
        foreach (Character c in pretenders)
        {
            if (c is NPC && !c.eliminated)
            {
                (c as NPC).Circulate();
            }
        }
        foreach (Character c in pretenders)
        {
            if(c is NPC && !c.eliminated)
            {
                (c as NPC).Circulate();
            }
        }
        foreach(Character c in pretenders)
        {
            if(c is NPC && !c.eliminated)
            {
                (c as NPC).Circulate();
            }
        }

        // In round 3 each NPC also weighs a vote option built from itself, pretenders[0] and each
        // other remaining NPC.
        if (roundNum == 3)
        {
            foreach (Character c in pretenders)
            {
                if (c is NPC && !c.eliminated)
                {
                    NPC npc = c as NPC;
                    foreach (Character d in pretenders)
                    {
                        if (d is NPC && !d.eliminated && d.myID != c.myID)
                        {
                            VoteOption futurePlan = new VoteOption(npc, pretenders[0], d);
                            futurePlan.Consider();
                        }
                    }
                }
            }
        }

        // Logs each NPC's settled plan and applies the per-round affinityInflation drop toward the
        // player.
        foreach (Character c in pretenders)
        {
            if (c is NPC && !c.eliminated)
            {
                NPC thisNPC = c as NPC;
                Debug.Log("After making the rounds, " + thisNPC.myName + " is planning to vote with " + thisNPC.myPlan.partner.myName + "(" + thisNPC.affinities[thisNPC.myPlan.partner.myID] + ") against <b>" + thisNPC.myPlan.target.myName + "</b>(" + thisNPC.affinities[thisNPC.myPlan.target.myID] + ").");
                if(thisNPC.myPlan.target.myID == 0)
                {
                    Debug.Log("If asked by the player, " + thisNPC.myName + " will claim to be voting for <b>" + thisNPC.FakePlan(pretenders[0]).target.myName + "</b>.");
                }
                thisNPC.affinities[0] -= affinityInflation;
            }
        }
    }

    IEnumerator StartCirculate()
    {
        yield return new WaitForEndOfFrame();
        CirculateNPCs();
    }

    /// <summary>
    /// Matches on the Unity object name, not myName, so PlayerVoted must equal a GameObject name
    /// under charHolder; returns null when nothing matches.
    /// </summary>
    public Character FindByName(string myName)
    {
        for (int i = 0; i < pretenders.Length; i++)
        {

            if (pretenders[i].name == myName)
            {
                return pretenders[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the first NPC still in play; in the final round only one remains, so it is the
    /// player's rival. Returns null if every NPC is eliminated.
    /// </summary>
    public NPC FindRival()
    {
        for (int i = 1; i < pretenders.Length; i++)
        {
            if (!pretenders[i].eliminated)
            {
                return pretenders[i] as NPC;
            }
        }
        return null;
    }

    /// <summary>
    /// Locks the mouse, moves the camera, assigns the cards, runs one more circulation pass (plus
    /// the round-3 considerations), then hands off to ExplainVote.
    /// </summary>
    public void PrepareToVote()
    {

        DisableMouse();
        masterTalk.callback = null;

        camAnim.Play("courtyardToCouncil");

        int voterNum = 0;
        int elimNum = 0;

        // Active NPCs fill voters and eliminated ones fill eliminateds in pretender order, with
        // images taken from charImages by the same index; both arrays need an entry for every NPC
        // that can land in them.
        for (int i = 1; i < pretenders.Length; i++)
        {
            NPC c = pretenders[i] as NPC;
            if (!c.eliminated)
            {
                // NPCs left unspoken to this round lose a second affinityInflation toward the
                // player.
                if (!c.spokenToThisRound)
                {
                    c.affinities[0] -= affinityInflation;
                }
                voters[voterNum].gameObject.SetActive(true);
                voters[voterNum].myNPC = c;
                voters[voterNum].SetImage(charImages[i]);
                voterNum++;
            }
            else
            {
                eliminateds[elimNum].gameObject.SetActive(true);
                eliminateds[elimNum].myNPC = c;
                eliminateds[elimNum].SetImage(charImages[i]);
                elimNum++;
            }
        }
        foreach (Character c in pretenders)
        {
            if (c is NPC && !c.eliminated)
            {
                (c as NPC).Circulate();
            }
        }

        if (roundNum == 3)
        {
            foreach (Character c in pretenders)
            {
                if (c is NPC && !c.eliminated)
                {
                    NPC npc = c as NPC;
                    foreach (Character d in pretenders)
                    {
                        if (d is NPC && !d.eliminated && d.myID != c.myID)
                        {
                            VoteOption futurePlan = new VoteOption(npc, pretenders[0], d);
                            futurePlan.Consider();
                        }
                    }
                }
            }
        }


        StartCoroutine(ExplainVote());
    }

    /// <summary>
    /// Writes the remaining NPC names into masterTalk variables 1 upward, since slot 0 carries
    /// other messages. It then opens the choice dialogue keyed by the count, e.g. three remaining
    /// NPCs give "elim-3-start" to "elim-3-end".
    /// </summary>
    public void SetVoteOptions()
    {
        int index = 0;
        foreach (Character c in pretenders)
        {
            if (c is NPC && !c.eliminated)
            {
                masterTalk.variables[index + 1].variableValue = c.myName;
                index++;
            }
        }

        masterTalk.NewTalk("elim-" + index + "-start", "elim-" + index + "-end");
    }

    /// <summary>
    /// Resets the vote lists, then records each remaining NPC's vote by adding it to the
    /// votedAgainst list of its plan's target; CheckForTie later counts those lists.
    /// </summary>
    public void NPCVotes()
    {
        foreach(Character c in pretenders)
        {
            pretenders[0].votedAgainst.Clear();
            if (!c.eliminated && c is NPC)
            {
                (c as NPC).votedAgainst.Clear();
            }
        }
        foreach (Character c in pretenders)
        {
            if (!c.eliminated && c is NPC)
            {
                NPC curNPC = c as NPC;
                curNPC.myPlan.target.votedAgainst.Add(curNPC);
                Debug.Log(curNPC.myName + " votes for <b>" + curNPC.myPlan.target.myName + "</b>.");
               
            }
        }
    }

    /// <summary>
    /// Arms every voter card and resets the player card so the player's vote can be revealed by a
    /// click.
    /// </summary>
    public void ShowNPCVotes()
    {
        foreach (VoteProxy v in voters)
        {
            v.PrepareVote();
        }
        playerCard.SetActive(true);
        playerCardText.text = "click to reveal";
        playerCardButton.interactable = true;
    }

    /// <summary>
    /// Shows the player's vote. An NPC whose plan partner is the player reacts with disappointment
    /// when the player voted for someone other than its target; an NPC that targets the player does
    /// not react.
    /// </summary>
    public void RevealPlayerVote()
    {
        playerCardText.text = PlayerVoted;
        playerCardButton.interactable = false;
        foreach(Character c in pretenders)
        {
            if(c is NPC && !c.eliminated)
            {
                NPC npc = c as NPC;
                if (npc.myPlan.partner.myID == 0 && npc.myPlan.target.myID != FindByName(PlayerVoted).myID && npc.myPlan.target.myID != 0)
                {
                    Disappoint(npc);
                }
            }
        }
        // Once reveals exceed pretenders.Length minus roundNum, the tie check starts; with 6
        // pretenders in round 2 that is the 5th reveal, one for each voter still in play.
        votesRevealed++;
        if (votesRevealed > pretenders.Length - roundNum)
        {
            StartCoroutine(CheckForTie());
        }
    }

    /// <summary>
    /// Finds the voter card showing this NPC by name and replaces its reaction text; switching the
    /// text object off and back on raises its enable again even if it was already visible.
    /// </summary>
    public void Disappoint(NPC dissed)
    {
        for (int i = 0; i < voters.Length; i++)
        {
            if (voters[i].myNPC.myName == dissed.myName)
            {
                VoteProxy voter = voters[i];
                voter.reactionText.gameObject.SetActive(false);
                voter.reactionText.text = dissed.DisappointedLine();
                voter.reactionText.gameObject.SetActive(true);
                return;
            }
        }
    }

    /// <summary>
    /// Uses the same counter and threshold as RevealPlayerVote, for the NPC cards.
    /// </summary>
    public void VoteRevealed()
    {
        votesRevealed++;

        if (votesRevealed > pretenders.Length - roundNum)
        {
            StartCoroutine(CheckForTie());
        }
    }

    /// <summary>
    /// Scores each remaining NPC by summing the affinities every other NPC, eliminated or not,
    /// holds toward it, and returns the highest. A tie keeps the lower index because only a
    /// strictly greater score replaces the best; e.g. opinions of 3, -2 and 5 score 6.
    /// </summary>
    public NPC FindWinner()
    {
        int bestScore = -9999;
        int winner = -1;
        for (int i = 1; i < pretenders.Length; i++)
        {
            if (!pretenders[i].eliminated)
            {
                int score = 0;
                for (int j = 1; j < pretenders.Length; j++)
                {
                    if (j != i)
                    {
                        NPC curNPC = pretenders[j] as NPC;
                        score += curNPC.affinities[i];
                    }
                }
                Debug.Log(pretenders[i] + "'s score is " + score);
                if (score > bestScore)
                {
                    bestScore = score;
                    winner = i;
                }
            }
        }
        return pretenders[winner] as NPC;
    }

    /// <summary>
    /// If the player was eliminated, the game ends with the best-liked NPC as winner. If
    /// pretenders.Length minus roundNum is 2 or less, the final round starts; otherwise play
    /// returns to the courtyard. E.g. with 6 pretenders the final round begins after the round-4
    /// vote.
    /// </summary>
    public void EndVote()
    {
        foreach(VoteProxy v in voters)
        {
            v.HideVote();
        }
        playerCard.SetActive(false);

        if (losers[0].myID == 0)
        {
            NPC winner = FindWinner();
            Debug.Log("<b>" + winner.myName + " wins</b>");
            WhoWon.winner = winner.myName;
            StartCoroutine(PlayEnding());

        }
        else if (pretenders.Length - roundNum <= 2)
        {
            NPC loserNPC = losers[0] as NPC;
            // The last eliminated NPC is moved to y -100 here, because ReturnToDiscuss, which does
            // this in other rounds, is not reached.
            loserNPC.gameObject.transform.position = new Vector3(loserNPC.gameObject.transform.position.x, -100, loserNPC.gameObject.transform.position.z);
            UnityEvent finalCB = new UnityEvent();
            finalCB.AddListener(StartFinalNight);
            masterTalk.callback = finalCB;
            // variables[0] carries the rival's name into the final-round dialogue, whose end
            // triggers StartFinalNight.
            masterTalk.variables[0].variableValue = FindRival().myName;
            finalVotesRevealed = 0;
            finalVotesForPlayer = 0;
            foreach (CouncilProxy c in councils)
            {
                c.HideVote();
            }
            masterTalk.NewTalk("finalround-start", "finalround-end");
        }
        else
        {
           StartCoroutine(ReturnToDiscuss());
        }
    }

    public void StartFinalNight()
    {
        StartCoroutine(FinalNight());
    }

    public void StartFinalMorning()
    {
        StartCoroutine(FinalMorning());
    }

    /// <summary>
    /// The camera moves to the chambers with the mouse locked for the 2.5-second move, and then the
    /// rival talks.
    /// </summary>
    IEnumerator FinalNight()
    {
        finalist.sprite = charImages[FindRival().myID];
        camAnim.Play("councilToChambers");
        DisableMouse();

        yield return new WaitForSeconds(2.5f);

        EnableMouse();
        masterTalk.callback = null;


        NPC rival = FindRival();
        rival.SetTalking(1);
        // Random.Range's upper bound is exclusive, so the key runs from 1 to finalNightNum
        // inclusive.
        finalNightKey = Random.Range(1, rival.finalNightNum + 1);
        int score = rival.affinities[0];
        // The rival's affinity toward the player picks the variant: above liked gives an ally
        // talk, below hated a rival talk, and anything else a finalist talk; e.g. with key 2 and a
        // score above liked, "ally-2" plays.
        if (finalNightKey == 1)
        {
            if (score > rival.liked)
            {
                masterTalk.NewTalk("ally-1-start", "ally-1-end");
            }
            else if (score < rival.hated)
            {
                masterTalk.NewTalk("rival-1-start", "rival-1-end");
            }
            else
            {
                masterTalk.NewTalk("finalist-1-start", "finalist-1-end");
            }
        }
        else if (finalNightKey == 2)
        {
            if (score > rival.liked)
            {
                masterTalk.NewTalk("ally-2-start", "ally-2-end");
            }
            else if (score < rival.hated)
            {
                masterTalk.NewTalk("rival-2-start", "rival-2-end");
            }
            else
            {
                masterTalk.NewTalk("finalist-2-start", "finalist-2-end");
            }
        }


    }

    /// <summary>
    /// Banner out, camera back to the courtyard, banner in with the new round number, then the
    /// final dialogue, whose end calls StartFinal.
    /// </summary>
    IEnumerator FinalMorning()
    {
        roundNum++;
        bannerAnim.Play("bannerOut");
        yield return new WaitForSeconds(.5f);

        camAnim.Play("chambersToCourtyard");
        DisableMouse();

        yield return new WaitForSeconds(3.5f);

        dayText.text = roundNum.ToString();
        bannerAnim.Play("bannerIn");
        yield return new WaitForSeconds(4f);

        EnableMouse();
        UnityEvent finalCB = new UnityEvent();
        finalCB.AddListener(StartFinal);
        masterTalk.callback = finalCB;
        masterTalk.NewTalk("final-1-start", "final-1-end");
    }

    /// <summary>
    /// Fades the screen and any audible wind and ambient sound, then loads build index 3 after 1.5
    /// seconds.
    /// </summary>
    IEnumerator PlayEnding()
    {
        fadeAnim.Play("masterFadeOut");
        if (windSource.volume > 0)
        {
            StartCoroutine(FadeWind());
        }
        if (ambientSource.volume > 0)
        {
            StartCoroutine(FadeAmbient());
        }

        yield return new WaitForSeconds(1.5f);
        SceneManager.LoadScene(3);
    }

    /// <summary>
    /// Swaps the wind source for a copy that resumes at the same sample position and disables the
    /// original. The copy's volume then lerps to zero over about one second of scaled time, e.g.
    /// 0.8 falls to 0.4 after half a second.
    /// </summary>
    IEnumerator FadeWind()
    {
        float currentVol = windSource.volume;
        GameObject newSource = Instantiate(windSource.gameObject);
        newSource.GetComponent<AudioSource>().timeSamples = windSource.timeSamples;
        windSource.gameObject.SetActive(false);
        windSource = newSource.GetComponent<AudioSource>();
        float currentTime = 0;
        while (windSource.volume > 0)
        {
            currentTime += Time.deltaTime;
            windSource.volume = Mathf.Lerp(currentVol, 0, currentTime);
            yield return null;
        }
    }

    /// <summary>
    /// Same fade as FadeWind, applied to the ambient source.
    /// </summary>
    IEnumerator FadeAmbient()
    {
        float currentVol = ambientSource.volume;
        GameObject newSource = Instantiate(ambientSource.gameObject);
        newSource.GetComponent<AudioSource>().timeSamples = ambientSource.timeSamples;
        ambientSource.gameObject.SetActive(false);
        ambientSource = newSource.GetComponent<AudioSource>();
        float currentTime = 0;
        while (ambientSource.volume > 0)
        {
            currentTime += Time.deltaTime;
            ambientSource.volume = Mathf.Lerp(currentVol, 0, currentTime);
            yield return null;
        }
    }

    /// <summary>
    /// Arms the council cards and shows the rival's portrait in the rival Image field, which the
    /// local variable named rival in FinalNight shadows.
    /// </summary>
    public void SetupFinalReveal()
    {
        foreach (CouncilProxy c in councils)
        {
            c.PrepareVote();
        }
        rival.gameObject.SetActive(true);
        rival.sprite = charImages[FindRival().myID];
        masterTalk.callback = null;
        // Making the case again opens every card again, so the votes are counted afresh.
        finalVotesRevealed = 0;
        finalVotesForPlayer = 0;
    }

    /// <summary>
    /// The third reveal starts resolution, which waits one second before picking the winner.
    /// </summary>
    public void FinalVoteRevealed(bool forPlayer)
    {
        finalVotesRevealed++;
        if (forPlayer)
        {
            finalVotesForPlayer++;
        }
        if (finalVotesRevealed >= 3)
        {
            StartCoroutine(ResolveFinalVote());
        }
    }

    IEnumerator ResolveFinalVote()
    {
        Debug.Log("Resolving final vote; Rowan received " + finalVotesForPlayer + " votes.");
        yield return new WaitForSeconds(1f);
        PickWinner();
    }

    /// <summary>
    /// Two or more council votes for the player win the game, three marking it unanimous and two
    /// split; otherwise the rival's name selects its winning dialogue. Either way StartPlayEnding
    /// is set as masterTalk's callback.
    /// </summary>
    public void PickWinner()
    {
        masterTalk.callback = null;
        if (finalVotesForPlayer >= 2)
        {
            if (finalVotesForPlayer > 2)
            {
                WhoWon.winner = "Unanimous";
            }
            else
            {
                WhoWon.winner = "Split";
            }
            UnityEvent winCB = new UnityEvent();
            winCB.AddListener(StartPlayEnding);
            masterTalk.callback = winCB;
            masterTalk.NewTalk("won-start", "won-end");
            
        }
        else
        {
            string winner = FindRival().myName;
            if (winner == "Adaro")
            {
                Debug.Log("<b>Adaro wins</b>");
                WhoWon.winner = "Adaro";
                masterTalk.NewTalk("adaro-wins-start", "adaro-wins-end");
            }
            else if (winner == "Borrum")
            {
                Debug.Log("<b>Borrum wins</b>");
                WhoWon.winner = "Borrum";
                masterTalk.NewTalk("borrum-wins-start", "borrum-wins-end");
            }
            else if (winner == "Elsinore")
            {
                Debug.Log("<b>Elsinore wins</b>");
                WhoWon.winner = "Elsinore";
                masterTalk.NewTalk("elsinore-wins-start", "elsinore-wins-end");
            }
            else if (winner == "Thorn")
            {
                Debug.Log("<b>Thorn wins</b>");
                WhoWon.winner = "Thorn";
                masterTalk.NewTalk("thorn-wins-start", "thorn-wins-end");
            }


            UnityEvent cb = new UnityEvent();
            cb.AddListener(StartPlayEnding);
            masterTalk.callback = cb;
            
            
        }
    }

    public void StartPlayEnding()
    {
        StartCoroutine(PlayEnding());
    }

    public void StartFinal()
    {
        StartCoroutine(ToFinal());
    }

    /// <summary>
    /// Seats the eliminated NPCs on the council cards in pretender order, with images matched by
    /// index, then moves the camera to the balcony and opens the case dialogue.
    /// </summary>
    IEnumerator ToFinal()
    {
        myElder.SetTalking(0);
        masterTalk.callback = null;
        int index = 0;
        for (int i = 1; i < pretenders.Length; i++)
        {
            NPC c = pretenders[i] as NPC;
            if (c.eliminated)
            {
                councils[index].myNPC = c;
                councils[index].SetImage(charImages[i]);
                index++;
            }
        }

        camAnim.Play("courtyardToBalcony");
        DisableMouse();

        yield return new WaitForSeconds(2.5f);

        EnableMouse();
        masterTalk.NewTalk("case-start", "case-end");
    }

    /// <summary>
    /// The round counter rises before replanning, so CirculateNPCs sees the new round; reaching
    /// round 3 adds the extra considerations.
    /// </summary>
    public void NextRound()
    {
        roundNum++;
        CirculateNPCs();
    }

    /// <summary>
    /// Tallies votedAgainst over everyone still in play: a higher count clears losers and raises
    /// mostVotes, and an equal count is appended. A tie is broken by a uniform random pick. Either
    /// way the chosen character is marked eliminated, its message goes into variables[0], and
    /// EndVote is set to run when the dialogue ends.
    /// </summary>
    IEnumerator CheckForTie()
    {
        DisableMouse();
        // The one-second pause before the tally runs with the mouse locked.
        yield return new WaitForSeconds(1f);
        EnableMouse();
        int mostVotes = 0;
        foreach(Character c in pretenders)
        {
            if (!c.eliminated)
            {
                if (c.votedAgainst.Count == mostVotes)
                {
                    losers.Add(c);
                }
                else if (c.votedAgainst.Count > mostVotes)
                {
                    losers.Clear();
                    losers.Add(c);
                    mostVotes = c.votedAgainst.Count;
                }
            }
        }
        UnityEvent cb = new UnityEvent();
        cb.AddListener(EndVote);
        masterTalk.callback = cb;
        if (losers.Count > 1)
        {
            int r = Random.Range(0, losers.Count);
            Character remains = losers[r];
            losers.Clear();
            losers.Add(remains);
            losers[0].eliminated = true;
            masterTalk.variables[0].variableValue = "I choose <b>" + losers[0].myName + "</b> for elimination. " + losers[0].myName + ", please take your seat on the Inner Circle.";
            masterTalk.NewTalk("tied-start", "tied-end");
        }
        else
        {
            masterTalk.variables[0].variableValue = "<b>" + losers[0].myName + "</b>, you have been eliminated. Please take your seat on the Inner Circle.";
            losers[0].eliminated = true;
            masterTalk.NewTalk("voted-start", "voted-end");
        }
    }

    /// <summary>
    /// Clears each NPC's per-round talk flags, moves eliminated NPCs to y -100, and plays the
    /// transition back to the courtyard.
    /// </summary>
    IEnumerator ReturnToDiscuss()
    {
        masterTalk.callback = null;
        foreach (Character c in pretenders)
        {
            if (c is NPC)
            {
                NPC thisNPC = c as NPC;
                thisNPC.spokenToThisRound = false;
                thisNPC.convoThisRound = false;
                if (thisNPC.eliminated)
                {
                    thisNPC.gameObject.transform.position = new Vector3(thisNPC.gameObject.transform.position.x, -100, thisNPC.gameObject.transform.position.z);
                }
            }
        }

        DisableMouse();
        bannerAnim.Play("bannerOut");
        yield return new WaitForSeconds(.5f);

        camAnim.Play("councilToCourtyard");
        // NextRound runs during the camera move, so the new round's plans and affinity drops are
        // settled before the banner shows the new number.
        NextRound();

        yield return new WaitForSeconds(3.5f);

        dayText.text = roundNum.ToString();
        bannerAnim.Play("bannerIn");
        yield return new WaitForSeconds(3.5f);
        EnableMouse();
        // Voter cards are hidden only after the banner's 3.5 seconds, when the mouse is freed.
        foreach (VoteProxy v in voters)
        {
            v.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// NPCVotes decides the votes before any card is shown, so the reveals only display a settled
    /// result. The reveal counter is reset here, and SetVoteOptions runs when the explanation ends.
    /// </summary>
    IEnumerator ExplainVote()
    {
        myElder.SetTalking(0);

        yield return new WaitForSeconds(2.5f);
        EnableMouse();

        NPCVotes();

        foreach (VoteProxy v in voters)
        {
            v.HideVote();
        }
        playerCard.SetActive(false);
        votesRevealed = 0;
        UnityEvent cb = new UnityEvent();
        cb.AddListener(SetVoteOptions);
        masterTalk.callback = cb;
        masterTalk.NewTalk("explain-1-start", "explain-1-end");
    }

    public void DisableMouse()
    {
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
    }

    public void EnableMouse()
    {
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
    }

    /// <summary>
    /// A timeScale of 0 also stalls every WaitForSeconds coroutine until Resume, and
    /// masterTalk.passWithMouse stays off while the menu is open.
    /// </summary>
    public void Pause()
    {
        mySource.PlayOneShot(openPause);
        pauseMenu.SetActive(true);
        isPaused = true;
        Time.timeScale = 0f;
        masterTalk.passWithMouse = false;
    }

    public void Resume()
    {
        mySource.PlayOneShot(closePause);
        // The pause menu texts take dayText's current material before the menu closes.
        foreach(Text t in pauseMenu.GetComponentsInChildren<Text>())
        {
            t.material = dayText.material;
        }
        optionsMenu.SetActive(false);
        pauseMenu.SetActive(false);
        isPaused = false;
        Time.timeScale = 1f;
        masterTalk.passWithMouse = true;
    }
}
