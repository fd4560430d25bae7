/*
 * Online ladder announcement screen holding serialized references: place label and icon,
 * championship labels, a timer, and rank-to-final labels.
 */
using UnityEngine;

public class TTVOnlineLadderAnnounceScreen : IScreen
{
    [SerializeField]
    private UILabel placeTxt;
    [SerializeField]
    private ChampionshipPlaceIcon placeIcon;
    [SerializeField]
    private UILabel nextChampTxt;
    [SerializeField]
    private UILabel endChampTxt;
    [SerializeField]
    private TimerContainer timer;
    [SerializeField]
    private UILabel rankToFinalLabel;
    [SerializeField]
    private UILabel inFinalLabel;
}
