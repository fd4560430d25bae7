// Stand-in for NGUI's NGUITools: child creation, activation, sound volume and playing, widget depth.
using UnityEngine;

public static class NGUITools
{
    public static float soundVolume = 1f;

    public static AudioSource PlaySound(AudioClip clip, float volume = 1f, float pitch = 1f)
    {
        volume *= soundVolume;
        var listener = System.Array.Find(Object.FindObjectsOfType<AudioListener>(), l => l.enabled);
        if (clip == null || volume <= 0.01f || listener == null)
            return null;
        var source = listener.GetComponent<AudioSource>();
        if (source == null)
            source = listener.gameObject.AddComponent<AudioSource>();
        source.pitch = pitch;
        source.PlayOneShot(clip, volume);
        return source;
    }

    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        // The child keeps the prefab's local position, rotation and scale here, while NGUI's
        // AddChild resets them to zero, identity and one.
        var go = Object.Instantiate(prefab, parent.transform);
        go.layer = parent.layer;
        return go;
    }

    public static void SetActive(GameObject go, bool state)
    {
        if (go)
            go.SetActive(state);
    }

    public static void BringForward(GameObject go)
    {
        int top = 0;
        foreach (var w in Object.FindObjectsOfType<UIWidget>())
            if (!w.transform.IsChildOf(go.transform))
                top = Mathf.Max(top, w.depth);
        var widgets = go.GetComponentsInChildren<UIWidget>(true);
        int min = int.MaxValue;
        foreach (var w in widgets)
            min = Mathf.Min(min, w.depth);
        foreach (var w in widgets)
            w.depth += top + 1 - min;
    }
}
