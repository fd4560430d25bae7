// Plain stand-in for a material set-up asset (rendering): only its name is kept.
using UnityEngine;

public class MaterialSetuperAsset : ScriptableObject
{
}
