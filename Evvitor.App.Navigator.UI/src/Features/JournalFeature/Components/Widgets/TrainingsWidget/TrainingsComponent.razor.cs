/*
 * Code-behind that shows up to three trainings at a time out of a list and rotates that window
 * like a carousel. OnParametersSet rebuilds the window from the first entries whenever parameters
 * arrive. The slide methods change Index and rebuild the window through GetVisibleTrainings, which
 * wraps past the end back to the start. ToggleVideo flips the player and records which attachment
 * to show.
 */
using System.Collections.Immutable;
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Evvitor.App.Navigator.Models;
using Evvitor.App.Navigator.UI.Features.JournalFeature.Models;
using Evvitor.App.Navigator.UI.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Utils;

namespace Evvitor.App.Navigator.UI.Features.JournalFeature.Components.Widgets.TrainingsWidget;

[Authorize]
public partial class TrainingsComponent
{
    #region Constants
    /// <summary>
    /// Size of the visible window. The move buttons are enabled only when the list holds more
    /// entries than this.
    /// </summary>
    private const int Max = 3;
    #endregion

    #region Properties
    private Link CurrentAttachment { get; set; }
    private int Index { get; set; }
    private bool IsVideoVisible { get; set; }
    private bool ShowMoveButtons { get; set; }
    private int TrainingsAmount { get; set; }
    #endregion

    protected override void OnParametersSet()
    {
        // Index is not reset here. After new parameters, the window shows the first entries while
        // Index keeps its previous value until the next move.
        CurrentlyVisibleTainings = Trainings.Take(Max).ToList();
        TrainingsAmount = Trainings.Count;
        ShowMoveButtons = TrainingsAmount > Max;
    }

    private void GetVisibleTrainings()
    {
        // Example: with 5 trainings and Index 4, Skip leaves one element, so remainder is 2. The
        // first two are then appended, giving entries 4, 0, 1.
        CurrentlyVisibleTainings = Trainings.Skip(Index).Take(Max).ToList();
        var remainder = Max - CurrentlyVisibleTainings.Count;
        CurrentlyVisibleTainings.AddRange(Trainings.Take(remainder));
    }
    #region Slider Navigation
    
    private void GoToSlide(int index)
    {
        // Wraps an index that is too large back into range. For example, 7 with 5 trainings gives
        // 2.
        Index = index % TrainingsAmount;
        GetVisibleTrainings();
    }

    private void MoveBackward()
    {
        // Adding TrainingsAmount before the modulo keeps the result non-negative. From 0 with 5
        // trainings, (0 - 1 + 5) % 5 = 4, the last entry.
        Index = (Index - 1 + TrainingsAmount) % TrainingsAmount;
        GetVisibleTrainings();
    }

    private void MoveForward()
    {
        Index = (Index + 1) % TrainingsAmount;
        GetVisibleTrainings();
    }
    #endregion
    #region Video Toggling
    private void ToggleVideo(Link attachment = null)
    {
        // Each call flips visibility. A call without an argument also clears CurrentAttachment.
        IsVideoVisible = !IsVideoVisible;
        CurrentAttachment = attachment;
    }
    #endregion
    #region Parameters

    [Parameter]
    public string RootJournalName { get; init; }

    [Parameter]
    public ImmutableList<JournalElement> Trainings { get; set; } = ImmutableList<JournalElement>.Empty;

    #endregion
    #region Attributes

    /// <summary>
    /// A mutable list that is replaced on every parameter set and every slide move.
    /// </summary>
    private List<JournalElement> CurrentlyVisibleTainings { get; set; } = new();

    #endregion

    #region Services

    [Inject] private IDateService DateService { get; set; }
    [Inject] private INavigationService NavigationService { get; set; }
    [Inject] private IStringLocalizer<SharedResources> Localizer { get; set; }
    [Inject] private IDispatcher Dispatcher { get; set; }

    #endregion
}
