using UnityEngine;

public class MapLevelSelector : MonoBehaviour
{
	public MapPin currentPin;
}
