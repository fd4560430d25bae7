/*
 * Logs a car's Model, Rating and RatingQ to the Unity console.
 */
using UnityEngine;

public static class CurrentUserHandler
{
	public static void PostRating(NetworkModel.Car car)
	{
		Debug.Log(string.Format("Rating {0}: {1} ({2})", car.Model, car.Rating, car.RatingQ));
	}
}
