/*
 * Provides one shared rim library component, created lazily from the "Rims/RimsLibrary" resource
 * prefab. In play mode the prefab is instantiated, and in edit mode the component on the prefab
 * asset itself is used. Load reads one rim's data from the Race or Garage resource folder and then
 * unloads the asset. Init swaps in a new rim list, and each new item whose rimId matches an old
 * one keeps the old price.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public class CarRimsLibrary : MonoBehaviour
{
    private const string _path = "Rims/";

    [SerializeField] 
    private CarRimItem[] _rims;
    private static GameObject _libraryPrefab;
    private static CarRimsLibrary _instance;

    public CarRimItem[] rims => _rims;
    
    public static CarRimsLibrary instance
    {
        get
		{
			if (_instance == null)
			{
				if (_libraryPrefab == null)
				{
					_libraryPrefab = ResourcesLoader.Load<GameObject>(_path + "RimsLibrary");
				}
				
				// In edit mode no scene object is created, so _instance points at the prefab
				// asset's own component.
				GameObject go = Application.isPlaying ? Object.Instantiate(_libraryPrefab) : _libraryPrefab;
				_instance = go.GetComponent<CarRimsLibrary>();
			}
			
			return _instance;
        }
    }

    private void OnDestroy()
    {
        if (_instance == this)
        {
	        _instance = null;
        }
    }

    public CarRimsData Load(string rimId, bool isRace)
    {
	    // For example, rimId "r1" with isRace true loads "Rims/Race/r1".
	    string path = _path + (isRace ? "Race/" : "Garage/") + rimId;
	    CarRimsAsset rimsAsset = ResourcesLoader.Load<CarRimsAsset>(path);

	    if (rimsAsset == null)
	    {
		    Debug.LogError("Failed to load rim: " + rimId);
		    return null;
	    }

	    CarRimsData data = rimsAsset.rimsData;

	    // rimsData is read into data before the asset is unloaded.
	    Resources.UnloadAsset(rimsAsset);
	    return data;
    }

    public void Init(CarRimItem[] rims)
    {
	    // The old prices come from the list on the shared instance, which may be a different
	    // object than this one. They are snapshotted before _rims is replaced.
	    List<CarRimItem> oldRims = new List<CarRimItem>(instance.rims);
	    _rims = rims;

	    foreach (CarRimItem rim in _rims)
	    {
		    // Null entries in either list are skipped. A new rim with no matching id keeps its own
		    // price.
		    CarRimItem oldRim = rim == null ? null : oldRims.Find(p => p != null && p.rimId == rim.rimId);
		    if (oldRim != null && rim != null)
		    {
			    rim.price = oldRim.price;
		    }
	    }
    }

    [Serializable]
    public class CarRimItem
    {
	    public string rimId;
        public Money price;
        public string iconPath;
        
        public Texture2D icon => ResourcesLoader.Load(iconPath) as Texture2D;
    }
}
