/*
 * On Awake, deletes child objects that don't belong to the current race type. Drag removes names
 * containing "_slalom", Slalom and Tutorial remove "_drag", and Custom removes "_drag" but leaves
 * subtrees whose name starts with "vfxnitro_". With any other race type, or with no settings or
 * level data, nothing is removed.
 */
using System.Collections.Generic;
using UnityEngine;

public class CarVisibleElementsSelector : MonoBehaviour
{
    private void Awake()
    {
        // Objects are collected first and destroyed afterwards, so the hierarchy is not changed
        // while it is being walked.
        List<GameObject> objectsToDelete = new List<GameObject>();
        if (Settings.Instance != null && Settings.Instance.levelData != null)
        {
            switch (Settings.Instance.levelData.raceType)
            {
                case LevelData.RaceType.Drag:                
                    CollectObjectsWithSuffix(objectsToDelete, transform, "_slalom");                
                    break;
                case LevelData.RaceType.Custom:
                    CollectObjectsWithSuffix(objectsToDelete, transform, "_drag", "vfxnitro_");           
                    break;
                case LevelData.RaceType.Slalom:
                case LevelData.RaceType.Tutorial:
                    CollectObjectsWithSuffix(objectsToDelete, transform, "_drag");
                    break;
            }
        }

        foreach (var o in objectsToDelete)
        {
            DestroyImmediate(o);
        }
    }

    private void CollectObjectsWithSuffix(List<GameObject> list, Transform parent, string suffix)
    {
        foreach(Transform child in parent)
        {
            // Contains matches anywhere in the name. A matched object's children are not searched
            // because they go with it.
            if(child.gameObject.name.Contains(suffix))
            {
                list.Add(child.gameObject);
            }
            else
            {
                CollectObjectsWithSuffix(list, child, suffix);
            }
        }
    }
    
    private void CollectObjectsWithSuffix(List<GameObject> list, Transform parent, string suffix, string exclude)
    {
        foreach(Transform child in parent)
        {
            // An excluded object is skipped along with all its descendants. For example,
            // "flame_drag" under "vfxnitro_exhaust" stays.
            if (child.gameObject.name.StartsWith(exclude))
            {
                continue;
            }
            
            if(child.gameObject.name.Contains(suffix))
            {
                list.Add(child.gameObject);
            }
            else
            {
                CollectObjectsWithSuffix(list, child, suffix, exclude);
            }
        }
    }
}
