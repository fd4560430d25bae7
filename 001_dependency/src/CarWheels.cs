// Plain stand-in for the wheels' rim mesh and colour set-up (rendering): it keeps the rim id and colour
// it is given, and fits a rim mesh from CarRimsLibrary onto its wheels mesh when both are there.
using UnityEngine;

public class CarWheels : MonoBehaviour
{
	public static readonly string[] wheelToNodeName = { "wheel_fl", "wheel_fr", "wheel_rl", "wheel_rr" };

	public string rimId = string.Empty;
	public Color color = Color.white;
	public bool raceRims;
	public int wheelsVertexCount;

	public void SetRims(string id, bool force)
	{
		id = id ?? string.Empty;
		if (id == rimId && !force)
			return;
		rimId = id;
		var filter = GetComponent<MeshFilter>();
		if (id.Length == 0 || filter == null || filter.sharedMesh == null)
			return;
		var rims = CarRimsLibrary.instance.Load(id, raceRims);
		if (rims != null)
			rims.ApplyRimsData(gameObject, wheelsVertexCount, null);
	}

	public void SetColor(Color color)
	{
		this.color = color;
	}
}
