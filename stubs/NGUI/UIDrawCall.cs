// Stand-in for NGUI's UIDrawCall: nothing is drawn; it holds the material a widget's batch would use.
using UnityEngine;

public class UIDrawCall
{
    public Material dynamicMaterial = new Material((Shader)null);
}
