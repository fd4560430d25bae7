/*
 * Holds the service connection settings and the player identity sent with online requests, as a
 * lazily created singleton component. Instance creates a GameObject carrying this component when
 * none is registered. Awake registers the first instance, OnDestroy clears it, and SafeInstance
 * returns it without creating one. GetPlayerId caches a PlayerId and rebuilds it whenever the
 * social id or the profile's online uid stops matching.
 */
using System;
using UnityEngine;
using com.cyrevex.dragracing.protocol.common;

public class SessionInfo : MonoBehaviour
{
    public string productionAddr_time;
    public string testAddr_time;
    [SerializeField]
    private string serviceAddr;
    [SerializeField]
    private int servicePort;
    public string dummyUserId = "https://plus.google.com/dummy"; 

    public string ServerAddr_time
    {
        get { return productionAddr_time; }
    }

    public string ServiceAddr
    {
        // The environment variable, when set, overrides the serialized address.
        get { return Environment.GetEnvironmentVariable("GAME_SERVICE_ADDR") ?? serviceAddr; }
    }

    public int ServicePort
    {
        // Falls back to the serialized port when the variable is missing or is not an integer.
        get { return int.TryParse(Environment.GetEnvironmentVariable("GAME_SERVICE_PORT"), out int port) ? port : servicePort; }
    }

    private static SessionInfo _instance;
    public static SessionInfo Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject("SessionInfo").AddComponent<SessionInfo>();
            }
            return _instance;
        }
    }

    public static SessionInfo SafeInstance
    {
        get { return _instance; }
    }

    void Awake()
    {
        // A later duplicate leaves the registered instance unchanged.
        if (_instance != null && _instance != this)
        {
            return;
        }
        _instance = this;
    }

    void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

    private PlayerId playerId;

    public PlayerId GetPlayerId()
    {
        string socialId = SocialId();
        if (!PlayerValid(socialId))
        {
            playerId = CreatePlayer();
        }
        return playerId;
    }

    public string SocialId()
    {
        return SocialHelper.instance.userId;
    }

    /// <summary>
    /// A cached id stays valid only while both its Uid and its GoogleId still equal the current
    /// profile and social values.
    /// </summary>
    private bool PlayerValid(string socialId)
    {
        if (playerId == null)
        {
            return false;
        }
        if (playerId.Uid != Settings.Instance.profile.Version.OnlineUid)
        {
            return false;
        }
        if (playerId.GoogleId != socialId)
        {
            return false;
        }
        return true;
    }

    private static byte[] GetBytes(string str)
    {
        byte[] bytes = new byte[str.Length * sizeof(char)];
        System.Buffer.BlockCopy(str.ToCharArray(), 0, bytes, 0, bytes.Length);
        return bytes;
    }

    public PlayerId CreatePlayer()
    {
        string socialId = SocialId();
        return new PlayerId
        {
            Uid = Settings.Instance.profile.Version.OnlineUid,
            DeviceId = SocialHelper.instance.deviceId,
            Name = SocialHelper.instance.userName,
            GoogleId = socialId,
        };
    }



}
