/*
 * An empty component that TrafficAgent passes to the TrafficPool to get its look.
 */
using UnityEngine;

public class TrafficAgentSubPart : MonoBehaviour
{
}
