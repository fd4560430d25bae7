/*
 * Component that only holds a MeshRenderer reference.
 */
using UnityEngine;

public class RoadCollider : MonoBehaviour
{
	public MeshRenderer meshRenderer;
}
