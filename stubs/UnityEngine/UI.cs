// Stand-in for the Unity engine (see README): UI elements keep the state the scripts set (text, colour, selection); nothing is drawn.
using System;

namespace UnityEngine
{
    public class RectTransform : Transform
    {
        public Rect rect = new Rect(0, 0, 100, 100);
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta;
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }
        [NonSerialized] GameObject m_Selected;
        public GameObject currentSelectedGameObject => m_Selected;
        public void SetSelectedGameObject(GameObject selected) { m_Selected = selected; }
        protected virtual void OnEnable() { current = this; }
    }

    public class BaseInputModule : UIBehaviour { }

    public class StandaloneInputModule : BaseInputModule
    {
        public string horizontalAxis = "Horizontal";
        public string verticalAxis = "Vertical";
        public string submitButton = "Submit";
        public string cancelButton = "Cancel";
    }
}

namespace UnityEngine.UI
{
    public class Graphic : EventSystems.UIBehaviour
    {
        public Color color = Color.white;
        /// <summary>The colour the graphic was last asked to fade to; the stand-in sets it at once.</summary>
        public void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
        {
            color = useAlpha ? targetColor : new Color(targetColor.r, targetColor.g, targetColor.b, color.a);
        }
        /// <summary>
        /// Sets color.a at once. Unity tweens the canvas renderer's alpha over the duration and
        /// leaves color as it was.
        /// </summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { color.a = alpha; }
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class Selectable : EventSystems.UIBehaviour
    {
        public bool interactable = true;
        public void Select() { EventSystems.EventSystem.current?.SetSelectedGameObject(gameObject); }
    }

    public class Button : Selectable
    {
        public Events.UnityEvent onClick = new Events.UnityEvent();
    }
}
