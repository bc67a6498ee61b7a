/*
 * Event arguments that carry pasted text as a single string.
 */
using System;

namespace Evvitor.App.Navigator.UI.Extensions;

public class PasteDataExtensionEventArgs : EventArgs
{
    public string PastedData { get; set; }
}
