// Stand-in for the Immersion TouchSense haptics SDK: the device has no TouchSense player, so
// TouchSense.instance stays null.
using UnityEngine;

public class TouchSense : MonoBehaviour
{
    public static TouchSense instance;

    public void Void()
    {
    }

    public void playBuiltinEffect(int effectId)
    {
    }

    public void stopPlayingBuiltinEffect()
    {
    }
}
