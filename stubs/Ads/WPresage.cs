// Stand-in for Ogury's Presage SDK (WPresage): no interstitial is ever found.
public static class WPresage
{
    public interface IADHandler
    {
        void OnAdNotFound();
        void OnAdFound();
        void OnAdClosed();
    }

    public static bool initialized { get; private set; }

    public static void Initialize() => initialized = true;

    public static void AdToServe(string zone, IADHandler handler) => handler?.OnAdNotFound();
}
