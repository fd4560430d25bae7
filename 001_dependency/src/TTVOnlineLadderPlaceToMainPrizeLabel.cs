/*
 * Holds a place label plus separate roots for the in-final and not-in-final states.
 */
using UnityEngine;

public class TTVOnlineLadderPlaceToMainPrizeLabel : MonoBehaviour
{
    [SerializeField]
    private UILabel placeLabel;
    [SerializeField]
    private GameObject notFinalRoot;
    [SerializeField]
    private GameObject inFinalRoot;
}
