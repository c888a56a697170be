// Stand-in for Sentry.Serilog, which no package source serves here.
using System;
using Serilog;
using Serilog.Configuration;
using Serilog.Core;
using Serilog.Events;

namespace Sentry.Serilog
{
    public sealed class SentrySerilogOptions : SentryOptions
    {
        /// <summary>
        /// Both start at Verbose, so unless configure sets them every event is captured as a Sentry
        /// event. Sentry.Serilog defaults them to Information and Error.
        /// </summary>
        public LogEventLevel MinimumBreadcrumbLevel, MinimumEventLevel;
    }

    public sealed class SentrySink : ILogEventSink, IDisposable
    {
        private readonly SentrySerilogOptions options = new SentrySerilogOptions();
        private readonly IDisposable sdk;

        public SentrySink(Action<SentrySerilogOptions> configure)
        {
            configure(options);
            sdk = SentrySdk.Init(options);
        }

        public void Emit(LogEvent logEvent)
        {
            var level = (int)logEvent.Level;
            if (logEvent.Level >= options.MinimumEventLevel)
                SentrySdk.CaptureEvent(new SentryEvent(logEvent.Exception) { Message = logEvent.RenderMessage(), Level = (SentryLevel)Math.Max(0, level - 1) });
            else if (logEvent.Level >= options.MinimumBreadcrumbLevel)
                SentrySdk.AddBreadcrumb(logEvent.RenderMessage(), level: (BreadcrumbLevel)Math.Max(-1, level - 2));
        }

        public void Dispose() => sdk.Dispose();
    }

    public static class SentrySinkExtensions
    {
        public static LoggerConfiguration Sentry(this LoggerSinkConfiguration configuration, Action<SentrySerilogOptions> configure) =>
            configuration.Sink(new SentrySink(configure));
    }
}
