/*
 * Generic base for rewarded-video providers. The static instance accessor lazily creates one
 * persistent GameObject named after T and adds T to it; subclasses supply warm-up, availability
 * and showing.
 */
using UnityEngine;

public abstract class RewardedVideoProvider<T> : MonoBehaviour, IRewardedVideoProvider where T : MonoBehaviour
{
    private static T _instance;

    public static T instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject gameObject = new GameObject();
                DontDestroyOnLoad(gameObject);
                gameObject.name = typeof(T).Name;
                _instance = gameObject.AddComponent<T>();
            }

            return _instance;
        }

    }

    public abstract void WarmUp();

    public abstract bool IsVideoAvailable { get; }

    public abstract bool ShowVideo(OnRewardedVideoFinished onVideoFinished);
}
