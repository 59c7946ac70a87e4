// Stand-in for the Unity engine's UI: a Text keeps its text, an Image its sprite, a Button the
// listeners of its click.
namespace UnityEngine.UI
{
    using Events;

    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
    }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }
}
