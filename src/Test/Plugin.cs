/*
 * Adds a Test button to the host's plug-ins menu and pushes its handle onto the caller's stack so
 * it can be disposed later. The button logs the terminal name, which needs this namespace's
 * PluginContext.Initialize to have run first.
 */
using System;
using System.Collections.Generic;
using Serilog;

namespace Plugin.Test
{
    public static class Plugin
    {
        public static void Run(Stack<IDisposable> subscriptions) => subscriptions.Push(Resto.Front.Api.PluginContext.Operations
            .AddButtonToPluginsMenu("Test", () => Log.Information("Test pressed on terminal {TerminalName}", PluginContext.Terminal.Name)));

        public static void Stop() => Log.Information("Test plug-in stops");
    }
}
