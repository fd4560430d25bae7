/*
 * Each frame, recolors the mesh's vertices from red to green by their y coordinate, with Lerp
 * clamping y to 0..1, then optimizes the mesh and recalculates its normals.
 */
using UnityEngine;

public class ColorPicker : MonoBehaviour
{
    public MeshFilter meshFilter; 

    void Start()
    {
    }
  
    void Update()
    {
        var mesh = meshFilter.mesh;
        var vertices = mesh.vertices;
        var colors = new Color[vertices.Length];
        for (int i = 0; i < vertices.Length; i++)
            colors[i] = Color.Lerp(Color.red, Color.green, vertices[i].y);
        mesh.colors = colors;
        mesh.Optimize();
        mesh.RecalculateNormals();
    }
}
