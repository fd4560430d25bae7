using UnityEngine;

public class UpgradePack : MonoBehaviour
{
}
