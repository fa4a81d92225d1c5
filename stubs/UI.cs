// Stand-in for the Unity engine's UI (UnityEngine.UI), not the engine: nothing is drawn, the values are kept.
namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public float fillAmount = 1;
        public Sprite sprite;
    }

    public class Text : Behaviour
    {
        public string text;
    }
}
