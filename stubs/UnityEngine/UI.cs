// Stand-in for Unity's UI components (UnityEngine.UI): texts, images, scroll views and buttons that
// keep their values; nothing is drawn. It is not Unity.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
        public Color color;
    }

    public class Image : Behaviour
    {
        public Color color;
        public Sprite sprite;
    }

    public class ScrollRect : Behaviour
    {
        public RectTransform content;
    }

    public class Button : Behaviour
    {
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public class ButtonClickedEvent
        {
            private readonly List<Action> listeners = new List<Action>();

            public void AddListener(Action listener)
            {
                listeners.Add(listener);
            }

            /// <summary>
            /// Calls the listeners, as a click on the button does.
            /// </summary>
            public void Invoke()
            {
                foreach (Action listener in listeners)
                    listener();
            }
        }
    }
}
