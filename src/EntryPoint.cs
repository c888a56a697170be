/*
 * Entry point for an iiko front plugin. The constructor builds a Serilog logger that writes to
 * Sentry and to an iiko sink, initializes the view session and the Test plugin context, then runs
 * Test.Plugin with a shared stack of subscriptions. Startup exceptions are written to the iiko
 * log, not rethrown. Dispose reverses this: it stops Test.Plugin, disposes each stacked
 * subscription, shuts down the view session and flushes the logger.
 */
using Awesome.Iiko.ViewSession;
using Sentry.Serilog;
using Serilog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Resto.Front.Api;
using Resto.Front.Api.Attributes;
using Resto.Front.Api.Attributes.JetBrains;
using Plugin.Extension;

namespace Plugin
{
    [PluginLicenseModuleId(21016318)]
    [UsedImplicitly]
    public sealed class EntryPoint : IFrontPlugin
    {
        /// <summary>
        /// Passed to Test.Plugin.Run so it can register disposables; as a stack, Dispose releases
        /// them in reverse order of registration.
        /// </summary>
        private readonly Stack<IDisposable> subscriptions = new Stack<IDisposable>();

        public EntryPoint()
        {
            try
            {
                // Runs first so the Serilog logger is configured before the startup warning below
                // is written.
                InitializeComponents();

                ViewSession.Initialize();

                Test.Plugin.Run(subscriptions);

                Log.Warning("Start project:{ProjectName}, version:{ReleaseVersion}, env:{ReleaseType}", "iiko-sdk-v7", "0.1.82.5", "dev");
            }
            catch (Exception e)
            {
                // A failing step skips every later step, but the constructor still returns
                // normally.
                PluginContext.Log.Error(e.Message, e);
            }
        }

        private void InitializeComponents()
        {
            InitializeLogger();

            Test.PluginContext.Initialize();
        }

        private static void InitializeLogger()
        {
            Log.Logger = new LoggerConfiguration()
                .Enrich.WithProperty("ProjectName", "iiko-sdk-v7")
                .Enrich.WithProperty("SourceName", "plugin")
                .Enrich.WithProperty("ReleaseVersion", "0.1.82.5")
                .Enrich.WithProperty("ReleaseType", "dev")
                .WriteTo.Sentry(item =>
                {
                    item.Dsn = "https://<sentry-public-key>@sentry.example/<project-id>";
                    item.SendDefaultPii = true;
                    item.StackTraceMode = Sentry.StackTraceMode.Enhanced;
                    item.MaxBreadcrumbs = 300;
                    item.Environment = "dev";
                    item.Release = "0.1.82.5";
                    item.MinimumBreadcrumbLevel = Serilog.Events.LogEventLevel.Information;
                    // With these two levels, Warning and higher become Sentry events, while
                    // Information entries are only kept as breadcrumbs, up to the 300 set above.
                    item.MinimumEventLevel = Serilog.Events.LogEventLevel.Warning;
                    item.DefaultTags.Add("ProjectName", "iiko-sdk-v7");
                    item.DefaultTags.Add("SourceName", "plugin");
                    item.DefaultTags.Add("ReleaseVersion", "0.1.82.5");
                    item.DefaultTags.Add("ReleaseType", "dev");
                    AddIikoTags(item);
                })
                .WriteTo.IikoSink()
                .CreateLogger();
        }

        /// <summary>
        /// Called while the Sentry options are built, so the terminal and restaurant values are
        /// read once and fixed as tags for the logger's lifetime.
        /// </summary>
        private static void AddIikoTags(SentrySerilogOptions item)
        {
            var terminal = PluginContext.Operations.GetHostTerminal();
            item.DefaultTags.Add("TerminalId", terminal.Id.ToString());
            item.DefaultTags.Add("TerminalName", terminal.Name);

            var restaurant = PluginContext.Operations.GetHostRestaurant();
            item.DefaultTags.Add("RestaurantName", restaurant.Name);
            item.DefaultTags.Add("DepartmentCode", restaurant.DepartmentCode);
        }

        public void Dispose()
        {
            try
            {
                // InvalidComObjectException is ignored here and in the loop below; other errors
                // are logged and shutdown continues.
                Test.Plugin.Stop();
            }
            catch (InvalidComObjectException) { }
            catch (Exception e)
            {
                PluginContext.Log.Error(e.Message, e);
            }

            // Each Dispose has its own try, so one failing subscription does not stop the rest
            // from being released.
            while (subscriptions.Any())
            {
                try
                {
                    subscriptions.Pop().Dispose();
                }
                catch (InvalidComObjectException) { }
                catch (Exception e)
                {
                    PluginContext.Log.Error(e.Message, e);
                }
            }

            try
            {
                ViewSession.Shutdown();
            }
            catch (Exception e)
            {
                PluginContext.Log.Error(e.Message, e);
            }

            // Flushes pending Serilog events before the final iiko log entry.
            Log.CloseAndFlush();
            PluginContext.Log.Info("Plugin stopped.");
        }
    }
}
