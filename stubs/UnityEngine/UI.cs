// Stand-in for Unity's UI (UnityEngine.UI: Text, Image, Button) and UnityEngine.Events, as this
// project calls them. Not Unity: the player clicks a button by invoking its onClick.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public void Invoke()
        {
            foreach (var call in listeners.ToArray())
            {
                call();
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = string.Empty;
        public RectTransform rectTransform = new RectTransform();
    }

    public class Image : Behaviour
    {
        public Color color = Color.white;
        public Sprite sprite;
    }

    public class Button : Behaviour
    {
        public Events.UnityEvent onClick = new Events.UnityEvent();
        public bool interactable = true;

        public Image image { get { return GetComponent<Image>(); } }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The scene changes at the start of the next frame.</summary>
        public static void LoadScene(string sceneName)
        {
            PlayerLoop.pendingScene = sceneName;
        }
    }
}
