/*
 * Requests one WPresage interstitial through a persistent singleton. The first Ogury object
 * initializes the SDK, and later ones destroy themselves. Start asks for an ad when there is no
 * Career instance or its tip was already shown. Once an ad is found, the showed flag blocks
 * further ShowAds requests.
 */
using UnityEngine;

public class Ogury : MonoBehaviour, WPresage.IADHandler
{
    public static Ogury instance { get; private set; } = null;

    private bool showed = false;

    private void Awake()
    {
        // A duplicate returns before Initialize, so only the first instance initializes the SDK.
        if (instance)
        {
            Destroy(gameObject);
            return;
        }

        WPresage.Initialize();

        instance = this;

        DontDestroyOnLoad(gameObject);

        Debug.Log("Ogury inited!");
    }

    private void Start()
    {
        if(Career.instance == null || Career.TipWasShowed(MenuTips.TipType.BankPresent))
        {
            ShowAds();
        }    
    }

    public void ShowAds()
    {
        if(showed)
        {
            Debug.Log("Ogury ads has been already showed");
            return;
        }    

        Debug.Log("Ogury show ads");

        WPresage.AdToServe("interstitial", this);
    }

    public void OnAdNotFound()
    {
        Debug.Log("Ogury onAdNotFound");
    }

    public void OnAdFound()
    {
        Debug.Log("Ogury onAdFound");
        showed = true;
    }
    public void OnAdClosed()
    {
        Debug.Log("Ogury onAdClosed");
    }
}
