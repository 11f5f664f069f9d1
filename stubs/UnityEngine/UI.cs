// A plain stand-in for the Unity engine: the UI components src/ uses.
namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
    }

    public class Image : Component
    {
        public Color color = Color.white;
    }
}
