// Stand-in for the Unity engine: UI images and texts keep their values and draw nothing.
// Written from the game's calls, not from Unity's source.
namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Sprite sprite;
        public Color color = new Color(1, 1, 1, 1);
        public float fillAmount = 1;
    }

    public class Text : Component
    {
        public string text = "";
    }
}
