/*
 * UIWebTexture subclass that only declares an empty public OnEnable.
 */
using UnityEngine;

public class TTVOnlineLadderWebTexture : UIWebTexture
{
    public void OnEnable()
    {
    }
}
