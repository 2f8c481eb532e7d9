// Stand-in for Unity's profiler and analytics namespaces: nothing is measured or sent.
namespace UnityEngine.Profiling
{
    public static class Profiler
    {
        public static void BeginSample(string name) { }
        public static void EndSample() { }
    }
}

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
    }
}
