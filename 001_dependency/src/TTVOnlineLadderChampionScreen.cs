/*
 * Screen holding a web texture reference; OnEnable calls Repaint each time.
 */
using UnityEngine;

public class TTVOnlineLadderChampionScreen : IScreen
{
    [SerializeField]
    private UIWebTexture webtexture;

    private void OnEnable()
    {
        this.Repaint();
    }

    private void Repaint()
    {
    }
}
