/*
 * Keeps a single OfferManager alive across scene loads: the first Awake claims the static instance
 * and persists, and any later copy destroys its own object.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class OfferManager : MonoBehaviour
{
    public static OfferManager instance;

    public OfferUpgradeCar offerUpgradeCarLure;
    

    void Awake()
    {
        if (instance)
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);
        instance = this;
    }

    void OnDestroy()
    {
        if (instance == this)
            instance = null;
    }
}
