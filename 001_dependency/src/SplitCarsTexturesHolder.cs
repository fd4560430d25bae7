/*
 * Holds the two cars' textures and names for a split view. Instance creates a persistent holder
 * object on first use, or again after the previous one was destroyed.
 */
using UnityEngine;

public class SplitCarsTexturesHolder : MonoBehaviour
{
	static SplitCarsTexturesHolder instance;

	public Texture carTextureLeft;
	public Texture carTextureRight;
	public string carNameLeft;
	public string carNameRight;

	public static SplitCarsTexturesHolder Instance
	{
		get
		{
			if (!instance)
			{
				var go = new GameObject("SplitCarsTexturesHolder");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<SplitCarsTexturesHolder>();
			}
			return instance;
		}
	}
}
