using System;
using UnityEngine;

public class BlackMarketScreen : IScreen
{
	public enum PackType
	{
		IronPack,
		PlatinumPack
	}

	[Serializable]
	public class PackView
	{
		public GameObject button;
	}

	public static PackType selectPackOnStart;

	public PackView ironX1Pack = new PackView();
	public bool forTutor;
	public bool timersStarted;

	// The packs' labels are drawn art here: there is nothing to redraw.
	public void Repaint()
	{
	}

	public void StartTimersFromTutor()
	{
		timersStarted = true;
	}
}
