/*
 * Serializable plain data record for one element: position, angle and scale, two colors starting
 * white, an offset, and several random seeds defaulting to 0.5.
 */
using System;
using UnityEngine;

[Serializable]
public class SubElement
{
    public float position, angle, scale;
    public Color color = Color.white;
    public Color colorFinal = Color.white;
    /// <summary>
    /// Vector2.zero converts implicitly to a Vector3 with z set to zero.
    /// </summary>
    public Vector3 offset = Vector2.zero;

    public float random = 0.5F;
    public float random2 = 0.5F;

    public float RandomScaleSeed = 0.5F;
    public float RandomColorSeedR = 0.5F;
    public float RandomColorSeedG = 0.5F;
    public float RandomColorSeedB = 0.5F;
    public float RandomColorSeedA = 0.5F;
}
