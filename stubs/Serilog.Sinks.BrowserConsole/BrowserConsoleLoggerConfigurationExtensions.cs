// Stand-in for Serilog.Sinks.BrowserConsole: the WriteTo.BrowserConsole registration.
using Serilog.Configuration;
using Serilog.Sinks.BrowserConsole;

namespace Serilog;

/// <summary>Adds the browser console sink to a logger configuration.</summary>
public static class BrowserConsoleLoggerConfigurationExtensions
{
    /// <summary>
    /// Writes each event to the browser console, rendered with <paramref name="outputTemplate"/>.
    /// <c>{_}</c> in the template ends one console argument and starts the next, so <c>%c</c>
    /// directives can take their CSS style as a separate argument.
    /// </summary>
    public static LoggerConfiguration BrowserConsole(this LoggerSinkConfiguration sinkConfiguration, string outputTemplate) =>
        sinkConfiguration.Sink(new BrowserConsoleSink(outputTemplate));
}
