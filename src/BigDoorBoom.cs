/*
 * Each time this object is enabled it checks whether quest "3_Ant" is at "success". If so, it
 * opens the door the same way BigDoor does, spawns the explosion effect at this position and plays
 * the explosion sound there.
 */
using PixelCrushers.DialogueSystem;
using UnityEngine;

public class BigDoorBoom : MonoBehaviour
{
    public GameObject BoomEffect;
    public GameObject lockDoor;
    public GameObject openDoor;

    public GameObject doorParts;


    void OnEnable()
    {
        if (DialogueLua.GetQuestField("3_Ant", "State").AsString == "success")
        {
            lockDoor.SetActive(false);
            openDoor.SetActive(true);
            doorParts.SetActive(true);
            Instantiate(BoomEffect, this.transform.position, new Quaternion(0, 0, 0, 0));
            SoundManager.Instance.PlaySoundByName("snd_explosion", this.transform.position);
        }
    }
}
