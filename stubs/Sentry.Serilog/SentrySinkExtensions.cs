// Stand-in for Sentry.Serilog, which is not served here: WriteTo.Sentry(o => ...) hands Serilog
// events to the served Sentry SDK, as events from MinimumEventLevel and as breadcrumbs from
// MinimumBreadcrumbLevel.
using System;
using Sentry;
using Serilog.Configuration;
using Serilog.Core;
using Serilog.Events;

namespace Serilog
{
    public class SentrySerilogOptions : SentryOptions
    {
        public LogEventLevel MinimumBreadcrumbLevel { get; set; } = LogEventLevel.Information;

        public LogEventLevel MinimumEventLevel { get; set; } = LogEventLevel.Error;
    }

    public static class SentrySinkExtensions
    {
        public static LoggerConfiguration Sentry(this LoggerSinkConfiguration loggerConfiguration, Action<SentrySerilogOptions> configure)
        {
            var options = new SentrySerilogOptions();
            configure(options);

            return loggerConfiguration.Sink(new SentrySink(options));
        }
    }

    /// <summary>
    /// Serilog's levels run Verbose, Debug, Information, Warning, Error, Fatal; Sentry's run from
    /// Debug (0, breadcrumbs -1) in the same order, so a shift maps one onto the other.
    /// </summary>
    internal sealed class SentrySink : ILogEventSink, IDisposable
    {
        private readonly SentrySerilogOptions options;
        private readonly IDisposable sdk;

        public SentrySink(SentrySerilogOptions options)
        {
            this.options = options;
            sdk = SentrySdk.Init(options);
        }

        public void Emit(LogEvent logEvent)
        {
            var message = logEvent.RenderMessage();

            if (logEvent.Level >= options.MinimumEventLevel)
            {
                SentrySdk.CaptureEvent(new SentryEvent(logEvent.Exception)
                {
                    Message = message,
                    Level = (SentryLevel)Math.Max(0, (int)logEvent.Level - 1)
                });
            }

            if (logEvent.Level >= options.MinimumBreadcrumbLevel)
            {
                SentrySdk.AddBreadcrumb(message, level: (BreadcrumbLevel)Math.Max(-1, (int)logEvent.Level - 2));
            }
        }

        public void Dispose()
        {
            sdk.Dispose();
        }
    }
}
