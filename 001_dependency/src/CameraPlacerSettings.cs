/*
 * Serializable data for one camera point, passed field by field to FixOnPosition.
 */
using System;
using UnityEngine;

[Serializable]
public class CameraPlacerSettings
{
    public float Distance;
    public float Polar;
    public float Azimuth; 
    public Vector3 Position = Vector3.zero;
}
