// Stand-in for the Unity engine's Profiler: the used heap is the managed heap of this process.
namespace UnityEngine
{
    public static class Profiler
    {
        public static uint usedHeapSize => (uint)System.Math.Min(System.GC.GetTotalMemory(false), uint.MaxValue);
    }
}
