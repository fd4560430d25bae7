/*
 * Serializable wheel paint: an id, a rim id (empty by default) and a colour (white by default).
 */
using UnityEngine;

[System.Serializable]
public class CarWheelPaintDesc
{
	public int Id;
	public string RimId = string.Empty;
	public Color Color = Color.white;
}
