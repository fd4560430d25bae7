/*
 * Setting rating shows it with up to seven decimals and no trailing zeros.
 */
using UnityEngine;

public class CarRaitingLabel : MonoBehaviour
{
	public UILabel label;

	double _rating;

	public double rating
	{
		get { return _rating; }
		set
		{
			_rating = value;
			label.text = value.ToString("0.#######");
		}
	}
}
