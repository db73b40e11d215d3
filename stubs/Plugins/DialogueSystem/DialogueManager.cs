// Stand-in for the Dialogue System for Unity (Pixel Crushers): the Dialogue Manager (the scene's DialogueSystemController
// and the static DialogueManager API over it), conversations, languages and localized UI texts.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace PixelCrushers.DialogueSystem
{
    /// <summary>The Dialogue Manager's component in the scene; it holds the display settings.</summary>
    public class DialogueSystemController : MonoBehaviour
    {
        public DisplaySettings displaySettings = new DisplaySettings();
    }

    [Serializable]
    public class DisplaySettings
    {
        public LocalizationSettings localizationSettings = new LocalizationSettings();

        [Serializable]
        public class LocalizationSettings
        {
            public LocalizedTextTable localizedText;
        }
    }

    /// <summary>Texts by field and language (fields["HARD"]["ru"]); an asset, so copies of the manager share it.</summary>
    public class LocalizedTextTable : UnityEngine.Object
    {
        public readonly Dictionary<string, Dictionary<string, string>> fields = new Dictionary<string, Dictionary<string, string>>();

        /// <summary>The field's text in the current language, else its "Default" text, else the field name itself.</summary>
        public string this[string field]
        {
            get
            {
                if (!fields.TryGetValue(field, out var texts)) return field;
                return texts.TryGetValue(Localization.Language, out var text) || texts.TryGetValue("Default", out text) ? text : field;
            }
        }
    }

    public static class Localization
    {
        public static string Language { get; set; } = "";
    }

    /// <summary>Sets the UI Text on its object to the table's text for fieldName, at Start and on each language change.</summary>
    public class LocalizeUIText : MonoBehaviour
    {
        public string fieldName;

        void Start() { LocalizeText(); }

        public virtual void LocalizeText()
        {
            GetComponent<Text>().text = DialogueManager.DisplaySettings.localizationSettings.localizedText[fieldName];
        }
    }

    public class DialogueEntry
    {
        public int id;
    }

    /// <summary>A line of a conversation; the host sends OnConversationLine(Subtitle) to the participants as the Dialogue System would.</summary>
    public class Subtitle
    {
        public DialogueEntry dialogueEntry;
    }

    public static class DialogueManager
    {
        static DialogueSystemController instance;

        /// <summary>The scene's DialogueSystemController.</summary>
        public static DialogueSystemController Instance
        {
            get { if (instance == null) instance = UnityEngine.Object.FindObjectOfType<DialogueSystemController>(); return instance; }
        }

        public static DisplaySettings DisplaySettings => Instance.displaySettings;

        public static void SetLanguage(string language)
        {
            Localization.Language = language;
            foreach (var text in UnityEngine.Object.FindObjectsOfType<LocalizeUIText>()) text.LocalizeText();
        }

        public static bool isConversationActive { get; private set; }
        public static string LastConversationStarted { get; private set; }
        public static Transform CurrentActor { get; private set; }
        public static Transform CurrentConversant { get; private set; }

        /// <summary>Starts a conversation (one at a time) and sends OnConversationStart to the actor, the conversant and the Dialogue Manager.</summary>
        public static void StartConversation(string title, Transform actor, Transform conversant)
        {
            if (isConversationActive) return;
            isConversationActive = true;
            LastConversationStarted = title;
            CurrentActor = actor;
            CurrentConversant = conversant;
            Notify("OnConversationStart", actor, conversant);
        }

        /// <summary>Ends the active conversation (the player's last click) and sends OnConversationEnd to the same objects.</summary>
        public static void StopConversation()
        {
            if (!isConversationActive) return;
            isConversationActive = false;
            Transform actor = CurrentActor, conversant = CurrentConversant;
            CurrentActor = CurrentConversant = null;
            Notify("OnConversationEnd", actor, conversant);
        }

        // As in the Dialogue System, each participant is told of the other one; the Dialogue Manager is told of the actor.
        static void Notify(string message, Transform actor, Transform conversant)
        {
            var told = new List<GameObject>();
            void Tell(Transform receiver, Transform other)
            {
                if (receiver == null || told.Contains(receiver.gameObject)) return;
                told.Add(receiver.gameObject);
                receiver.gameObject.SendMessage(message, other);
            }
            Tell(actor, conversant);
            Tell(conversant, actor);
            Tell(Instance != null ? Instance.transform : null, actor);
        }
    }
}
