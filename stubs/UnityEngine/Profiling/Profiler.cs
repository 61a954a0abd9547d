// Stand-in for Unity's profiler namespace (UnityEngine.Profiling): GTFSModule names the namespace and calls nothing of it.
namespace UnityEngine.Profiling
{
    public static class Profiler
    {
    }
}
