/*
 * Renders a card with a localized heading, the main author and, below a divider, the secondary
 * authors, each drawn by PersonaComponent. Secondary authors are sorted by Name and cut to three
 * while collapsed. A show-more button appears only when there are more than three, and it toggles
 * the full list. Re-rendering follows a flag: OnParametersSet sets it when the joined user IDs
 * change, ShouldRender returns it, and the button handler forces it true.
 */
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.UI.Features.JournalFeature.Models;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;

namespace Evvitor.App.Navigator.UI.Features.JournalFeature.Components.Widgets.ProfileWidget;

[Authorize]
public class AuthorsComponent : ComponentBase
{
    private const int MINIMUM_COUNT = 3;

    private string _previousAuthorIds = null!;
    private bool _shouldRender;
    private User _author = new User();

    [Inject] private IDateService DateService { get; set; } = null!;
    [Inject] private INavigationService NavigationService { get; set; } = null!;
    [Inject] private IStringLocalizer<SharedResources> Localizer { get; set; } = null!;
    [Inject] private IDispatcher Dispatcher { get; set; } = null!;

    [Parameter]
    public User Author
    {
        get => _author;

        // A null argument is replaced by a new User, so the getter does not return null.
        init => _author = value ?? new User();
    }

    [Parameter] public IEnumerable<User> SecondaryAuthors { get; init; } = Enumerable.Empty<User>();

    private IEnumerable<User> FilteredSecondaryAuthors => IsExpanded
        ? SecondaryAuthors.OrderBy(x => x.Name)
        : SecondaryAuthors.OrderBy(x => x.Name).Take(MINIMUM_COUNT);

    /// <summary>
    /// Counts all secondary authors, not the filtered ones, so the button stays while expanded and
    /// can collapse the list.
    /// </summary>
    private bool HasShowMoreButton => SecondaryAuthors.Count() > MINIMUM_COUNT;

    private bool IsExpanded { get; set; }

    /// <summary>
    /// Joins the secondary IDs and then the main author's ID, so secondaries s1, s2 with author a
    /// give "s1;s2;a". Only IDs are compared: a renamed user with the same ID does not re-render,
    /// while a reordered list does. The field starts null, so the first call always flags a change.
    /// </summary>
    protected override void OnParametersSet()
    {
        var authorIds = string.Join(";", SecondaryAuthors.Append(Author).Select(author => author.UserId));

        _shouldRender = authorIds != _previousAuthorIds;
        _previousAuthorIds = authorIds;
    }

    protected override bool ShouldRender()
    {
        return _shouldRender;
    }

    private void ShowMoreClickHandler(bool isActive)
    {
        IsExpanded = isActive;
        // The callback is bound to this component, so Blazor re-renders it after the handler runs;
        // this flag lets that render through ShouldRender.
        _shouldRender = true;
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The card appears when the main author has a non-empty UserId or any secondary author
        // exists; otherwise nothing is emitted.
        if ((Author is not null && Author.UserId != Guid.Empty) || SecondaryAuthors.Any())
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "bg-white rounded-lg overflow-hidden p-4 xl:p-8");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "flex items-center justify-between mb-4");
            builder.OpenElement(4, "label");
            builder.AddAttribute(5, "class", "font-bold block");
            builder.AddContent(6, (string)Localizer["Journal_Authors"]);
            builder.CloseElement();
            if (HasShowMoreButton)
            {
                builder.OpenComponent<Evvitor.App.Navigator.UI.Shared.Ui.ShowMoreButton>(7);
                builder.AddComponentParameter(8, "IsActive", IsExpanded);
                builder.AddComponentParameter(9, "OnClick", EventCallback.Factory.Create<bool>(this, ShowMoreClickHandler));
                builder.CloseComponent();
            }

            builder.CloseElement();
            if (Author is not null)
            {
                builder.OpenElement(10, "a");
                builder.AddAttribute(11, "class", "flex items-center space-x-4");
                builder.OpenComponent<PersonaComponent>(12);
                builder.AddComponentParameter(13, "User", Author);
                builder.CloseComponent();
                builder.CloseElement();
                // The divider and list are built only when there are secondary authors, and then
                // from the sorted, possibly cut, sequence.
                if (SecondaryAuthors.Any())
                {
                    builder.OpenElement(14, "div");
                    builder.AddAttribute(15, "class", "flex items-center space-x-2 my-4");
                    builder.OpenElement(16, "span");
                    builder.AddAttribute(17, "class", "text-trueGray-400 font-medium text-sm flex-shrink-0");
                    builder.AddContent(18, (string)Localizer["Journal_AdditionalAuthors"]);
                    builder.CloseElement();
                    builder.AddMarkupContent(19, "\r\n                    <div class=\"h-px w-full bg-trueGray-200\"></div>");
                    builder.CloseElement();
                    builder.OpenElement(20, "div");
                    builder.AddAttribute(21, "class", "flex flex-col gap-2");
                    foreach (var author in FilteredSecondaryAuthors)
                    {
                        builder.OpenElement(22, "a");
                        builder.AddAttribute(23, "class", "flex items-center space-x-4");
                        builder.OpenComponent<PersonaComponent>(24);
                        builder.AddComponentParameter(25, "User", author);
                        builder.CloseComponent();
                        builder.CloseElement();
                    }

                    builder.CloseElement();
                }
            }

            builder.CloseElement();
        }
    }
}
