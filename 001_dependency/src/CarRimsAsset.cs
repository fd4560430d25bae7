using UnityEngine;

public class CarRimsAsset : ScriptableObject
{
	[SerializeField]
	private MaterialSetuperAsset _materialSetuperAsset;

	[SerializeField]
	private CarCompactMesh _compactMesh;

	private CarRimsData _carRimsData;

	public void Init(MaterialSetuperAsset materialSetuperAsset, CarCompactMesh compactMesh)
	{
		_materialSetuperAsset = materialSetuperAsset;
		_compactMesh = compactMesh;
		OnEnable();
	}

	public CarRimsData rimsData
	{
		get { return _carRimsData; }
	}

    /// <summary>
    /// Readable data must be requested before the mesh is first decoded, because ApplyRimsData
    /// reads its vertices, normals, uv and triangles.
    /// </summary>
    void OnEnable()
	{
		// An asset made at run time is enabled before Init gives it a mesh; Init builds the data then.
		if (_compactMesh == null)
		{
			return;
		}
        _compactMesh.PreserveMeshDataForRead();

        _carRimsData = new CarRimsData();
        _carRimsData.mesh = _compactMesh.mesh;
        _carRimsData.materialSettingsAsset = _materialSetuperAsset;
	}
}
