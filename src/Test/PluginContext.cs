/*
 * Caches the host terminal in a static property and logs its name. Terminal stays null until
 * Initialize runs.
 */
using Resto.Front.Api;
using Serilog;

namespace Plugin.Test
{
    public static class PluginContext
    {
        public static Terminal Terminal { get; private set; }

        public static void Initialize()
        {
            Terminal = Resto.Front.Api.PluginContext.Operations.GetHostTerminal();
            Log.Information("Test plug-in runs on terminal {TerminalName}", Terminal.Name);
        }
    }
}
