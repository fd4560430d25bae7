/*
 * Offers a social sign-in button on one chosen runtime platform only; on any other platform the
 * object deactivates itself in Awake. The button is visible only while a SocialHelper exists, is
 * not signed in and is not busy. Clicking it starts a coroutine that shows progress, asks for the
 * association, and waits until the helper is no longer busy. It shows errorText if sign-in still
 * failed, then hides the progress popup.
 */
using System.Collections;
using UnityEngine;

public class ConnectToSocial : MonoBehaviour
{
    public RuntimePlatform platform;
    public UIButton button;
    [Multiline(8)]
    public string errorText;
    
    private GameObject _cachedButtonGO;
    
    void Awake()
    {
        gameObject.SetActive(Application.platform == platform);
        _cachedButtonGO = button.gameObject;
    }
    
    void Start()
    {
        button.onClick.Add(new EventDelegate(Connect));
        // Calling Update here sets the button's visibility before the first frame.
        Update();
    }
    
    void Update()
    {
        // Unity's overloaded check treats a destroyed object as false.
        if (!_cachedButtonGO)
            return;
        _cachedButtonGO.SetActive(SocialHelper.instance != null && !SocialHelper.instance.isSignIn && !SocialHelper.instance.busy);
    }
    
    private void Connect()
    {
        CoroutineStarter.StartCoroutine(_Connect());
    }
    
    private IEnumerator _Connect()
    {
        ProgressPopup.Show(ProgressPopup.Type.Connecting);
        SocialHelper.instance.AssociateWithGameNetwork();
        
        while (SocialHelper.instance.busy)
            yield return null;

        if (!SocialHelper.instance.isSignIn)
            MsgBox.ShowMsgBox(errorText);

        ProgressPopup.Hide();
    }
}
