// Stand-in for the Unity engine's legacy GUIText component: it holds its text; nothing is drawn.
namespace UnityEngine
{
    public class GUIText : Behaviour
    {
        public string text = "";
    }
}
