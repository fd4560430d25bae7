// Stand-in for the Unity engine's Social API (UnityEngine.Social, SocialPlatforms.ILocalUser): no
// game network is reachable, so signing in fails; only a test's own signedInForTest makes the player signed in.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        public static ILocalUser localUser { get; } = new LocalUser();
        public static bool signedInForTest;

        class LocalUser : ILocalUser
        {
            public bool authenticated => signedInForTest;
            public string id => "0";
            public string userName => "";

            public void Authenticate(Action<bool> callback)
            {
                callback?.Invoke(signedInForTest);
            }
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        string id { get; }
        string userName { get; }
        void Authenticate(Action<bool> callback);
    }
}
