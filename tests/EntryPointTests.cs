/*
 * Drives the plug-in entry point against the stub host while capturing console output. The tests
 * check start-up logging, the menu button, error routing to both the host log and Sentry with
 * location tags, and what remains after dispose, including when the host offers no operations
 * object.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Resto.Front.Api;
using Sentry;
using Serilog;
using Stubs;
using Xunit;

namespace Tests
{
    public class EntryPointTests
    {
        private readonly StringWriter log = new StringWriter();

        /// <summary>
        /// xUnit builds a new instance for each test, so each test captures the stub host's console
        /// output in its own writer.
        /// </summary>
        public EntryPointTests() => Console.SetOut(log);

        [Fact]
        public void StartsPressesAndStops()
        {
            var host = new Host("Till 1", "Main hall", "001");
            var plugin = new Plugin.EntryPoint();
            Assert.Contains("WARN Start project:\"iiko-sdk-v7\", version:\"0.1.82.5\"", log.ToString());
            host.Buttons["Test"]();
            Assert.Contains("Test pressed on terminal \"Till 1\"", log.ToString());
            var events = new List<SentryEvent>();
            // The processor records each event and returns null, which makes Sentry discard it, so
            // the event is inspected here and never sent.
            SentrySdk.ConfigureScope(scope => scope.AddEventProcessor(e => { events.Add(e); return null; }));
            Log.Error(new TimeoutException("Late"), "Failed");
            Assert.Contains("ERROR Failed System.TimeoutException: Late", log.ToString());
            var tags = Assert.Single(events).Tags;
            Assert.Equal("Till 1,Main hall,001", tags["TerminalName"] + "," + tags["RestaurantName"] + "," + tags["DepartmentCode"]);
            plugin.Dispose();
            Assert.Empty(host.Buttons);
            Assert.EndsWith("stops\nINFO View session closed\nINFO Plugin stopped.\n", log.ToString());
        }

        [Fact]
        public void SurvivesHostWithoutOperations()
        {
            var host = new Host("Till 1", "Main hall", "001");
            // The Host constructor set both fields. Clearing only Operations keeps the log
            // working, so the start-up failure can still be written out.
            PluginContext.Operations = null;
            var plugin = new Plugin.EntryPoint();
            Assert.StartsWith("ERROR ", log.ToString());
            Assert.Empty(host.Buttons);
            plugin.Dispose();
            Assert.EndsWith("INFO Plugin stopped.\n", log.ToString());
        }
    }
}
