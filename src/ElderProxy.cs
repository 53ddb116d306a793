/*
 * Lets a jury-screen element reopen the Elder's jury section, using talk index 0.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ElderProxy : MonoBehaviour
{
    public Elder myElder;

    public void Talk()
    {
        myElder.SetTalking(0);
        myElder.myTalk.NewTalk("jury-start", "jury-end");
    }
}
