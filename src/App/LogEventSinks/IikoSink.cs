/*
 * A Serilog sink that renders each event and passes it to the host's logger, picking the logger
 * method by level.
 */
using System;
using Serilog.Core;
using Serilog.Events;

namespace Plugin.App.LogEventSinks
{
    /// <summary>
    /// Writes each event, with its exception, to the host log at the matching level.
    /// </summary>
    public class IikoSink : ILogEventSink
    {
        private readonly IFormatProvider formatProvider;

        public IikoSink(IFormatProvider formatProvider)
        {
            this.formatProvider = formatProvider;
        }

        public void Emit(LogEvent logEvent)
        {
            // Rendered with the given format provider, so numbers and dates in the message follow
            // its culture.
            var message = logEvent.RenderMessage(formatProvider);
            var log = PluginContext.IikoLogger;

            // Error and Fatal hand the exception over as its own argument; lower levels append it
            // to the text instead.
            if (logEvent.Level >= LogEventLevel.Error)
            {
                log.Error(message, logEvent.Exception);
                return;
            }

            if (logEvent.Exception != null)
            {
                message += Environment.NewLine + logEvent.Exception;
            }

            switch (logEvent.Level)
            {
                case LogEventLevel.Warning:
                    log.Warn(message);
                    break;
                case LogEventLevel.Information:
                    log.Info(message);
                    break;
                // Debug and Verbose both land here.
                default:
                    log.Debug(message);
                    break;
            }
        }
    }
}
