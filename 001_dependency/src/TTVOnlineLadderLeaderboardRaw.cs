/*
 * Leaderboard row holding serialized my-place and my-device roots and an info label.
 */
using UnityEngine;

public class TTVOnlineLadderLeaderboardRaw : MonoBehaviour
{
    [SerializeField]
    private GameObject myPlaceRoot;
    [SerializeField]
    private GameObject myDeviceRoot;
    [SerializeField]
    private UILabel infoLabel;
}
