/*
 * Pairs an NPC with this object's Image, cached in Awake, so SetImage can swap the sprite shown.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class EliminatedProxy : MonoBehaviour
{
    public NPC myNPC;
    public Image myImage;

    void Awake()
    {
        myImage = GetComponent<Image>();
    }

    public void SetImage(Sprite toSet)
    {
        myImage.sprite = toSet;
    }
}
