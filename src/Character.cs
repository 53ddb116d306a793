using System.Collections.Generic;
using UnityEngine;

public class Character : MonoBehaviour
{
    // Refer to GameManager to assign a directory on start of play.

    public GameManager gm;

    // Reference to RPGTalk, can be dynamically swapped during execution.

    public RPGTalk myTalk;


    public string myName;
    public int myID; // For indexing stat storage

    // True once this character has been voted off the stage.
    [HideInInspector]
    public bool eliminated = false;


    // Setup the list of who this character has vote against.
    public List<Character> votedAgainst;

    public void Start()
    {
        // Replaces any myTalk assigned in the inspector, so gm must be set before Start runs.
        myTalk = gm.masterTalk;
    }

}
