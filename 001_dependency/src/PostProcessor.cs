// Plain stand-in for the screen post-processing chain (rendering): the camera it works for, the active
// split-screen context and the parameter sets pushed on it.
using System.Collections.Generic;
using UnityEngine;

public class PostProcessor : MonoBehaviour
{
	public static PostProcessor instance;

	public Camera activeCamera;
	public readonly List<PostProcessorParams> paramsStack = new List<PostProcessorParams>();
	int _context;

	void OnEnable()
	{
		instance = this;
	}

	void OnDisable()
	{
		if (instance == this)
			instance = null;
	}

	public int SelectActiveContext(int context)
	{
		int previous = _context;
		_context = context;
		return previous;
	}
}
