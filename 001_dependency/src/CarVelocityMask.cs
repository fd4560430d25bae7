/*
 * Feeds five world matrices, for the car body and four wheels, into the renderer's shared material
 * as BatchData0 to BatchData4. They are refreshed every time the object is about to render.
 * CopyFrom finds the transforms by name under the root object. The property IDs are cached
 * statically, built in Awake in play mode or before each render in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CarVelocityMask : MonoBehaviour, ICopyConstructible<CarVelocityMask>
{
    public const int DetailCount = 5;

    [HideInInspector, SerializeField]
    private Transform[] _batchTransforms;
    
    /// <summary>
    /// Shared by all instances and filled only once.
    /// </summary>
    private static int[] propertyIDs;

    private Material material;

    /// <summary>
    /// A static buffer, so every instance writes into the same array on each render.
    /// </summary>
    private static Matrix4x4[] setupScratch = new Matrix4x4[DetailCount];

    private void Awake()
    {
        enabled = true;

        if (GetComponent<MeshRenderer>() != null)
        {
            // Because this is sharedMaterial, the matrices set on it reach every renderer that
            // uses the same material.
            material = GetComponent<MeshRenderer>().sharedMaterial;
        }

        if (Application.isPlaying)
        {
            Init();
        }
    }

    private void Init()
    {
        if (propertyIDs == null)
        {
            propertyIDs = new int[DetailCount];

            for (int i = 0; i < DetailCount; i++)
            {
                propertyIDs[i] = Shader.PropertyToID(
                    "BatchData" + i);
            }
        }
    }

    private void Update()
    {
        
    }

    private void OnWillRenderObject()
    {
        // Awake skips Init outside play mode, so edit mode builds the IDs here.
        if (!Application.isPlaying)
        {
            Init();
        }

        // This expects _batchTransforms to hold DetailCount entries, as CopyFrom fills them: body
        // first, then wheels.
        setupScratch[0] = 
            _batchTransforms[0].localToWorldMatrix;
        setupScratch[1] =
            _batchTransforms[1].localToWorldMatrix;
        setupScratch[2] =
            _batchTransforms[2].localToWorldMatrix;
        setupScratch[3] =
            _batchTransforms[3].localToWorldMatrix;
        setupScratch[4] =
            _batchTransforms[4].localToWorldMatrix;
        
        material.SetMatrix(propertyIDs[0], setupScratch[0]);
        material.SetMatrix(propertyIDs[1], setupScratch[1]);
        material.SetMatrix(propertyIDs[2], setupScratch[2]);
        material.SetMatrix(propertyIDs[3], setupScratch[3]);
        material.SetMatrix(propertyIDs[4], setupScratch[4]);
    }

    public void CopyFrom(CarVelocityMask source)
    {
        GameObject go = gameObject.GetRoot();

        _batchTransforms = new Transform[DetailCount];

        _batchTransforms[0] = go.GetFirstChildByName("carbody").transform;

        // Wheel nodes 0 to 3 from wheelToNodeName fill slots 1 to 4.
        for(int i=0; i<4; ++i)
        {
            _batchTransforms[i + 1] = go.GetFirstChildByNamePart(CarWheels.wheelToNodeName[i]).transform;
        }
    }
}
