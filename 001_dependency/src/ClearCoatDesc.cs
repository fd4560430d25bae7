/*
 * Serializable clear-coat setting: a coat type and its colours, one white colour by default.
 */
using UnityEngine;

[System.Serializable]
public class ClearCoatDesc
{
	public ClearCoatType type;
	public Color[] colors = new[] { Color.white };
}
