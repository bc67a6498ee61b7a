/*
 * Holds a confirmation dialog's parameters: the display texts default to empty strings, and the
 * parent supplies OnClose and OnConfirmed callbacks for the markup to invoke.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;

namespace Evvitor.App.Navigator.UI.Shared.Ui;

[Authorize]
public partial class ConfirmationModal : ComponentBase
{
  [Parameter]
  public string ConfirmationMessage { get; set; } = "";

  [Parameter]
  public string ConfirmButtonText { get; set; } = "";

  [Parameter]
  public string ElementName { get; set; } = "";

  [Parameter]
  public string Heading { get; set; } = "";

  [Parameter]
  public EventCallback OnClose { get; set; }

  [Parameter]
  public EventCallback OnConfirmed { get; set; }
}
