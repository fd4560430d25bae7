/*
 * Renders a car's static paint map into a RenderTexture. The shared materials and a 1x1 white
 * texture are created on first use, and the white texture fills in for any missing map. Each call
 * binds the target, clears it to opaque black and sets the decal inputs. It then draws every
 * part's fill mesh once per diffuse color layer and finally unbinds the target. Clear destroys
 * only the two materials, so the next call rebuilds them.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CarStaticPaintMap : MonoBehaviour, ICopyConstructible<CarStaticPaintMap>
{
    [SerializeField] private CarVisualSettings _settings;

    [SerializeField] private Shader _staticPaintMapShader;
    [SerializeField] private Shader _staticPaintMapWithDecalsShader;

    /// <summary>
    /// These are shared by every instance and created on first use. Clear destroys them, and the
    /// next applyForAllParts builds new ones.
    /// </summary>
    private static Material _staticPaintMapMaterial;
    private static Material _staticPaintMapWithDecalsMaterial;
    
    private static Texture2D _whiteTexture;

    public CarVisualSettings Settings
    {
        get => _settings;
        set => _settings = value;
    }

    public static void Clear()
    {
        // _whiteTexture is not destroyed here and survives Clear.
        DestroyImmediate(_staticPaintMapMaterial);
        DestroyImmediate(_staticPaintMapWithDecalsMaterial);
        _staticPaintMapMaterial = null;
        _staticPaintMapWithDecalsMaterial = null;
    }

    public void applyForAllParts(RenderTexture paintMap, SetupData[] setupDataArray, Texture aerographyLayer = null)
    {
        CarPaintDesc paintDesc = _settings.Paint;
        // This must run before the material is read, because after Clear or on first use the
        // static fields are null.
        ValidateGfxResources();
        Material paintMapMat = _staticPaintMapMaterial;
        
        // Only with an aerography layer is the decal material used, and its _AoMap falls back to
        // white when no ambient occlusion map is set.
        if (aerographyLayer != null)
        {
            paintMapMat = _staticPaintMapWithDecalsMaterial;
            paintMapMat.SetTexture("_PrecomputedDecalTexture", aerographyLayer);
            if (_settings.ambientOcclusion != null) 
                paintMapMat.SetTexture("_AoMap", _settings.ambientOcclusion);
            else 
                paintMapMat.SetTexture("_AoMap", _whiteTexture);   
        }

        FullScreenRenderer.setRT(paintMap);
        // Only the color is cleared, not depth, to black with alpha 1.
        GL.Clear(false, true, new Color(0, 0, 0, 1));
        
        if (paintDesc.staticDecalMap)
        {
            paintMapMat.SetTexture("_StaticDecalMap", paintDesc.staticDecalMap);
            paintMapMat.SetColor("_StaticDecalColor", paintDesc.staticDecalColor);
        }
        else
        {
            // Decal properties are set on every call, so nothing from a previous car's decal stays
            // on the shared material.
            paintMapMat.SetTexture("_StaticDecalMap", _whiteTexture);
            paintMapMat.SetColor("_StaticDecalColor", new Color(0, 0, 0, 0));
        }
        
        // Scale and offset are asked for a square target of paintMapSize by paintMapSize.
        paintMapMat.SetVector("_TexcoordScaleOffset", GpuInfo.instance.GetTexScaleOffset(QualityManager.paintMapSize, QualityManager.paintMapSize));

        foreach (SetupData data in setupDataArray)
        {
            paintMapMat.SetTexture("_DiffuseMap", (data.data.diffuseMap != null) ? data.data.diffuseMap : _whiteTexture);
            paintMapMat.SetTexture("_SpecularMap", (data.data.specularMap != null) ? data.data.specularMap : _whiteTexture);
            paintMapMat.SetFloat("_DiffSpecTileCount", (float) data.data.diffSpecTileCount);

            // Each color index also selects the submesh. With three diffuse colors, submeshes 0, 1
            // and 2 are drawn, each with its own _Color.
            for (int layer = 0; layer < data.data.diffuseColor.Length; layer++)
            {
                paintMapMat.SetColor("_Color", data.data.diffuseColor[layer]);
                // SetPass has to follow SetColor so that the new color reaches the draw that comes
                // next.
                paintMapMat.SetPass(0);
                Graphics.DrawMeshNow(data.fillMesh, Matrix4x4.identity, layer);
            }
        }

        FullScreenRenderer.setRT(null);
    }

    private void ValidateGfxResources()
    {
        if (_staticPaintMapMaterial == null)
        {
            _staticPaintMapMaterial = new Material(_staticPaintMapShader);
        }

        if (_staticPaintMapWithDecalsMaterial == null)
        {
            _staticPaintMapWithDecalsMaterial = new Material(_staticPaintMapWithDecalsShader);
        }
        
        if (_whiteTexture == null)
        {
            _whiteTexture = new Texture2D(1, 1, TextureFormat.ARGB32, false);
            _whiteTexture.SetPixel(0, 0, new Color(1f, 1f, 1f, 1f));
            _whiteTexture.Apply();
        }
    }

    /// <summary>
    /// Per-part input that pairs a part's clear coat data with the mesh drawn into the paint map.
    /// </summary>
    public class SetupData
    {
        public Material material;
        public ClearCoatSetupData data;
        public Mesh fillMesh;
    }

    /// <summary>
    /// The shaders are always taken from source, while the settings are copied only when none are
    /// assigned yet.
    /// </summary>
    public void CopyFrom(CarStaticPaintMap source)
    {
        _staticPaintMapShader = source._staticPaintMapShader;
        _staticPaintMapWithDecalsShader = source._staticPaintMapWithDecalsShader;

        if (_settings == null)
        {
            _settings = source._settings;
        }
    }
}
