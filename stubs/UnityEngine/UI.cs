// Stand-in for the Unity engine: UnityEngine.UI components (state only; nothing is drawn).
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }
}

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;

        public RectTransform rectTransform
        {
            get { return (RectTransform)transform; }
        }
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Selectable : UIBehaviour
    {
        /// <summary>Nothing to do: the stand-in has no event system.</summary>
        public virtual void Select() { }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Toggle : Selectable { }

    public class ScrollRect : UIBehaviour
    {
        public RectTransform content;
        public float verticalNormalizedPosition;
    }

    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode
        {
            ConstantPixelSize,
            ScaleWithScreenSize,
            ConstantPhysicalSize
        }

        public ScaleMode uiScaleMode;
    }

    public class GraphicRaycaster : UIBehaviour { }

    /// <summary>The engine's layout pass calls CalculateLayoutInputHorizontal on active layout groups each frame.</summary>
    public abstract class LayoutGroup : UIBehaviour
    {
        public RectOffset padding = new RectOffset();

        public RectTransform rectTransform
        {
            get { return (RectTransform)transform; }
        }

        /// <summary>
        /// Each fact goes through a whole player job. It may first seed preferences or inventory
        /// files, then starts the game, acts as the player would, lets frame time run, and asserts
        /// on screen text, singletons' fields, money, preferences and saved files. Restart ends the
        /// run and starts it again on the same stored state, which is how surviving a quit is
        /// checked. Most facts answer the first-run welcome alert first, so money starts from its
        /// gift of 10.
        /// </summary>
        public virtual void CalculateLayoutInputHorizontal() { }
    }

    public class GridLayoutGroup : LayoutGroup
    {
        public Vector2 cellSize = new Vector2(100f, 100f);
        public Vector2 spacing = Vector2.zero;
    }
}
