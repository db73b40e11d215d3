using PixelCrushers.DialogueSystem;
using UnityEngine;


/// <summary>
/// has functions to add mail and play quest
/// </summary>
public class MailMole : MonoBehaviour
{
    public int MailsToSend = 0;

    public void AddMail()
    {
        MailsToSend += 1;
    }
    /// <summary>
    /// Enables the QuestTrigger only if at least one mail was added. MailsToSend is never reset
    /// here.
    /// </summary>
    public void GoAway()
    {
        if (MailsToSend > 0)
        {
            SendMail();
        }
    }


    private void SendMail()
    {
        gameObject.GetComponent<QuestTrigger>().enabled = true;
    }
}
