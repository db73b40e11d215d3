// Stand-in for the Dialogue System for Unity (Pixel Crushers): the trigger components that scripts fire with OnUse.
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace PixelCrushers.DialogueSystem
{
    public enum DialogueTriggerEvent { OnUse, OnEnable }

    /// <summary>Runs its Lua code, e.g. Item["item_weapon"].count = Item["item_weapon"].count + 1.</summary>
    public class LuaTrigger : MonoBehaviour
    {
        [TextArea] public string luaCode = "";

        public void OnUse() { Lua.Run(luaCode); }
    }

    /// <summary>Sets Quest[questName].State to questState on OnUse, or when enabled if trigger is OnEnable.</summary>
    public class QuestTrigger : MonoBehaviour
    {
        public DialogueTriggerEvent trigger = DialogueTriggerEvent.OnUse;
        public string questName;
        public string questState = "active";

        void OnEnable() { if (trigger == DialogueTriggerEvent.OnEnable) SetState(); }

        public void OnUse() { if (trigger == DialogueTriggerEvent.OnUse) SetState(); }

        void SetState() { DialogueLua.SetQuestField(questName, "State", questState); }
    }

    /// <summary>Starts its conversation between conversationActor and conversationConversant (this object if unset).</summary>
    public class ConversationTrigger : MonoBehaviour
    {
        public string conversation;
        public Transform conversationActor;
        public Transform conversationConversant;

        public void OnUse()
        {
            DialogueManager.StartConversation(conversation, conversationActor, conversationConversant != null ? conversationConversant : transform);
        }
    }

    /// <summary>Plays its sequence: commands separated by ';', of which LoadLevel(name) is carried out (through the scene's LevelManager if any).</summary>
    public class SequenceTrigger : MonoBehaviour
    {
        [TextArea] public string sequence = "";

        public void OnUse()
        {
            foreach (var command in sequence.Split(';'))
            {
                var match = Regex.Match(command, @"^\s*LoadLevel\(\s*([^,)]*?)\s*[,)]");
                if (!match.Success) continue;
                var levelManager = FindObjectOfType<LevelManager>();
                if (levelManager != null) levelManager.LoadLevel(match.Groups[1].Value);
                else SceneManager.LoadScene(match.Groups[1].Value);
            }
        }
    }
}
