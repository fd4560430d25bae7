/*
 * Holds the clear coat, fill mesh and material that CarPaint uses for an extra painted part; in
 * play mode the material is taken from the sibling MeshRenderer on Awake.
 */
using UnityEngine;

public class CarCustomPaint : MonoBehaviour, ICopyConstructible<CarCustomPaint>
{
	public ClearCoatDesc clearCoatDesc;
	public Mesh carPaintFillMesh;
	public Material material;

	void Awake()
	{
		if (Application.isPlaying)
		{
			material = GetComponent<MeshRenderer>().sharedMaterial;
		}
	}

	public void CopyFrom(CarCustomPaint source)
	{
		if (clearCoatDesc == null)
		{
			clearCoatDesc = source.clearCoatDesc;
		}
		carPaintFillMesh = source.carPaintFillMesh;
		material = source.material;
	}
}
