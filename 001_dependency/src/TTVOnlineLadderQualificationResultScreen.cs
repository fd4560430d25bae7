/*
 * Qualification result screen with Inspector groups for the in-final and not-in-final cases, each
 * with a root and a place label. It also holds a bottom place label, leaderboard rows and a row
 * format.
 */
using UnityEngine;
using System.Collections.Generic;

public class TTVOnlineLadderQualificationResultScreen : IScreen
{

    [SerializeField]
    [Header("In Final")]
    private GameObject inFinalRoot;
    [SerializeField]
    private UILabel inFinalPlaceLabel;

    [SerializeField]
    [Header("Not In Final")]
    private GameObject notInFinalRoot;
    [SerializeField]
    private UILabel notInFinalPlaceLabel;
    [SerializeField]
    [Space(10)]
    private UILabel currentPlaceBottomLabel;
    [SerializeField]
    private List<TTVOnlineLadderLeaderboardRaw> leaderboardList;
    [SerializeField]
    private string rawFormat = "{0} ( ранг {1} )";

}
