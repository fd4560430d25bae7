using UnityEngine;

public class LaunchController : MonoBehaviour
{
	public const int ReactionsHistorySize = 10;
	public const double WorstReaction = 1.0;
}
