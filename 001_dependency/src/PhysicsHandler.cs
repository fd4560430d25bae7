using UnityEngine;

/// <summary>
/// A behaviour whose physics step runs through FixedUpdateImpl.
/// </summary>
public class PhysicsHandler : MonoBehaviour
{
	public virtual void Awake()
	{
	}

	void FixedUpdate()
	{
		FixedUpdateImpl();
	}

	public virtual void FixedUpdateImpl()
	{
	}

	protected virtual float Priority()
	{
		return 0f;
	}
}
