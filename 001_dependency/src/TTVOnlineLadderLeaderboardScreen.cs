/*
 * Leaderboard screen holding a ladder-end timer, a current place label, a list of rows and a
 * two-placeholder row format.
 */
using UnityEngine;
using System.Collections.Generic;

public class TTVOnlineLadderLeaderboardScreen : IScreen
{
    [SerializeField]
    private TimerContainer timerEndOfLadder;
    [SerializeField]
    private UILabel currentPlaceLabel;
    [SerializeField]
    private List<TTVOnlineLadderLeaderboardRaw> raws;
    [SerializeField]
    private string rawFormat = "{0} ( ранг {1} )";
}
