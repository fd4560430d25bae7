using UnityEngine;

public class IScreen : MonoBehaviour
{
	public virtual void OnPush()
	{
	}

	public virtual void OnPop()
	{
	}

	public virtual void Activate()
	{
	}

	public virtual void OnDeactivate()
	{
	}
}
