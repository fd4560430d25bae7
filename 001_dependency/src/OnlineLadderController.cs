/*
 * Static online ladder state: opponent info by key, the ladder info and a restart count.
 */
using System.Collections.Generic;
using UnityEngine;

public class OnlineLadderController : MonoBehaviour
{
	public static Dictionary<string, LadderInit.OpponentInfo> opponentsInfo;
	public static NetworkModel.OnlineLadderInfo ladderInfo;
	public static int restartN;
}
