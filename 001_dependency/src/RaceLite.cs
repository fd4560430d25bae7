/*
 * Holds a static reference to the OpponentsView GameObject.
 */
using UnityEngine;

public static class RaceLite
{
	public static GameObject OpponentsView;
}
