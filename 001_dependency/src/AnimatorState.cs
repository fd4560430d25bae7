/*
 * Component carrying a single locked flag for other code to read.
 */
using UnityEngine;

public class AnimatorState : MonoBehaviour
{
	public bool locked;
}
