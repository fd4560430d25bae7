using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The race controls a stage offers the player.
/// </summary>
public class EnabledControls : MonoBehaviour
{
	public List<Race.Controls> controls = new List<Race.Controls>();
}
