// Stand-in for Awesome.Iiko.ViewSession, which no package source serves here.
using Serilog;

namespace Awesome.Iiko.ViewSession
{
    public static class ViewSession
    {
        public static void Initialize() => Log.Information("View session opened");
        public static void Shutdown() => Log.Information("View session closed");
    }
}
