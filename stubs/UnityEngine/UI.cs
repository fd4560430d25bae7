// Stand-in for the Unity engine's UnityEngine.UI namespace: only the plain text widget, holding its text.
namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
    }
}
