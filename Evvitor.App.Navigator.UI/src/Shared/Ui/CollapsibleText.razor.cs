/*
 * Shows text cut to a set number of lines that the user can expand; after the first render it
 * calls the browser script hasMoreThanNLines with the element and LinesToDisplay, and truncates
 * only while that reports true and the text isn't expanded.
 */
namespace Evvitor.App.Navigator.UI.Shared.Ui;

using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

[Authorize]
public partial class CollapsibleText : ComponentBase
{
  [Parameter]
  public bool? ForceExpand { get; init; }

  [Parameter]
  public int LinesToDisplay { get; init; } = 2;

  [Parameter, EditorRequired]
  public string? Text { get; init; } = null;

  private ElementReference ElementRef { get; set; }

  private bool ExpandLine { get; set; } = false;

  private bool IsTruncated { get; set; } = false;

  [Inject]
  private IJSRuntime JSRuntime { get; set; } = null!;

  private bool ShouldTruncate => !ExpandLine && IsTruncated;

  /// <summary>
  /// Measurement happens only after the first render, so later changes to Text or LinesToDisplay
  /// keep the earlier IsTruncated value.
  /// </summary>
  protected override async Task OnAfterRenderAsync(bool firstRender)
  {
    if (firstRender)
    {
      await UpdateTruncatedState();
    }

    await base.OnAfterRenderAsync(firstRender);
  }

  protected override async Task OnParametersSetAsync()
  {
    // Runs on every parameter update, so a parent re-render resets any user toggle to ForceExpand,
    // with null meaning collapsed.
    ExpandLine = ForceExpand is not null && ForceExpand.Value;

    await base.OnParametersSetAsync();
  }

  private void ToggleExpandLine() => ExpandLine = !ExpandLine;

  private async Task UpdateTruncatedState()
  {
    if (ElementRef.Context is null)
    {
      return;
    }

    var before = IsTruncated;
    IsTruncated = await JSRuntime.InvokeAsync<bool>("hasMoreThanNLines", ElementRef, LinesToDisplay);

    if (before != IsTruncated)
    {
      StateHasChanged();
    }
  }
}
