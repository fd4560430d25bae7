// Stand-in for the Unity engine's legacy Animation component: it plays nothing, it only says which clip was started.
namespace UnityEngine
{
    public class Animation : Behaviour
    {
        public string played { get; private set; }
        public AnimationClip clip;

        public bool isPlaying => played != null;

        public bool Play() => Play("default");

        public bool Play(string animation)
        {
            played = animation;
            return true;
        }

        public void Stop() => played = null;
    }

    public class AnimationClip : Object
    {
    }
}
