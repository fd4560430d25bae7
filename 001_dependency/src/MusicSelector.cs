/*
 * Chooses music for the current race type on Awake by instantiating the prefab mapped to that
 * type; if none applies, it enables the MusicController on this object instead. The race type
 * defaults to Drag when no level data is loaded, and if several entries share a type, the last one
 * wins.
 */
using UnityEngine;
using System.Collections.Generic;

public class MusicSelector : MonoBehaviour 
{
    [System.Serializable]
    public class MusicPrefab
    {
        public LevelData.RaceType raceLevel;
        public GameObject musicToLoad;
    }
    
    public List<MusicPrefab> prefabs;

    void Awake()
    {
        LevelData.RaceType raceType = LevelData.RaceType.Drag;
        if (Settings.Instance.levelData)
            raceType = Settings.Instance.levelData.raceType;
        MusicPrefab prefabData = null;
        foreach (MusicPrefab p in prefabs)
        {
            if (p.raceLevel == raceType)
            {
                prefabData = p;
            }
        }

        GameObject go = null;
        if (prefabData != null && prefabData.musicToLoad)
        {
            go = Instantiate(prefabData.musicToLoad) as GameObject;
        }
        
        if (!go)
        {	// default
			MusicController controller = this.GetComponent<MusicController>();
			if (controller)
			{
                controller.enabled = true;
			}
        }
    }
	void Start () {

    }

	// Update is called once per frame
	void Update () {
	
	}
}
