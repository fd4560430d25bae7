// Stand-in for Facebook's Audience Network SDK: no ad is ever served, so every banner load fails.
using System;
using UnityEngine;

namespace AudienceNetwork
{
    public enum AdSize
    {
        BANNER_HEIGHT_50,
        BANNER_HEIGHT_90,
        RECTANGLE_HEIGHT_250
    }

    public delegate void FBAdViewBridgeCallback();
    public delegate void FBAdViewBridgeErrorCallback(string error);

    public sealed class AdView : IDisposable
    {
        public FBAdViewBridgeCallback AdViewDidLoad;
        public FBAdViewBridgeErrorCallback adViewDidFailWithError;
        bool disposed;

        public AdView(string placementId, AdSize size)
        {
        }

        public void Register(GameObject gameObject)
        {
        }

        public void LoadAd()
        {
            // The failure fires inside LoadAd itself; the real SDK reports load results later from
            // native callbacks.
            adViewDidFailWithError?.Invoke("No fill");
        }

        public bool Show(double position) => false;

        public void Dispose() => disposed = true;

        public static implicit operator bool(AdView view) => view != null && !view.disposed;
    }
}
