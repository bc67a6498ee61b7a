// Stand-in for Serilog.Sinks.BrowserConsole: the sink that writes to the browser's console.
using System.Runtime.InteropServices.JavaScript;
using System.Text;
using Serilog.Core;
using Serilog.Events;
using Serilog.Formatting.Display;
using Serilog.Parsing;

namespace Serilog.Sinks.BrowserConsole;

/// <summary>
/// Renders each event with the output template into console arguments and passes them to
/// console.error, warn, info or log by level (outside a browser, as one line to standard output). The first argument is the console's format string:
/// each <c>%c</c> in it makes a following argument a CSS style, which holds only the template's
/// literal text, so the rendered properties after it start a new argument.
/// </summary>
internal sealed partial class BrowserConsoleSink : ILogEventSink
{
    private readonly List<(string Text, MessageTemplateTextFormatter Formatter, bool Split)> _parts = [];

    public BrowserConsoleSink(string outputTemplate)
    {
        foreach (MessageTemplateToken token in new MessageTemplateParser().Parse(outputTemplate).Tokens)
        {
            _parts.Add(token switch
            {
                PropertyToken { PropertyName: "_" } => (null, null, true),
                PropertyToken property => (null, new MessageTemplateTextFormatter(property.ToString()), false),
                _ => (((TextToken)token).Text, null, false),
            });
        }
    }

    public void Emit(LogEvent logEvent)
    {
        List<string> arguments = [];
        StringBuilder current = new();
        int pendingStyles = 0;

        void Flush()
        {
            string argument = current.ToString();
            current.Clear();
            if (arguments.Count == 0)
            {
                pendingStyles = argument.Split("%c").Length - 1;
            }
            else if (pendingStyles > 0)
            {
                pendingStyles--;
            }

            arguments.Add(argument);
        }

        foreach ((string text, MessageTemplateTextFormatter formatter, bool split) in _parts)
        {
            if (split)
            {
                Flush();
                continue;
            }

            if (formatter is null)
            {
                current.Append(text);
                continue;
            }

            if (arguments.Count > 0 && pendingStyles > 0)
            {
                Flush();
            }

            using StringWriter writer = new(current);
            formatter.Format(logEvent, writer);
        }

        Flush();

        string method = logEvent.Level switch
        {
            >= LogEventLevel.Error => "error",
            LogEventLevel.Warning => "warn",
            LogEventLevel.Information => "info",
            _ => "log",
        };
        if (!OperatingSystem.IsBrowser())
        {
            Console.WriteLine(string.Join(" ", arguments));
            return;
        }

        using JSObject console = JSHost.GlobalThis.GetPropertyAsJSObject("console");
        using JSObject function = console.GetPropertyAsJSObject(method);
        Apply(function, console, arguments.ToArray());
    }

    [JSImport("globalThis.Reflect.apply")]
    private static partial void Apply(JSObject function, JSObject target,
        [JSMarshalAs<JSType.Array<JSType.String>>] string[] arguments);
}
