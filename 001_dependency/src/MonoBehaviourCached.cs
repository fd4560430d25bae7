using UnityEngine;

/// <summary>
/// Keeps its GameObject and Transform at hand.
/// </summary>
public class MonoBehaviourCached : MonoBehaviour
{
	GameObject _gameObject;
	Transform _transform;

	public GameObject cachedGameObject
	{
		get { return _gameObject ? _gameObject : (_gameObject = gameObject); }
	}

	public Transform cachedTransform
	{
		get { return _transform ? _transform : (_transform = transform); }
	}
}
