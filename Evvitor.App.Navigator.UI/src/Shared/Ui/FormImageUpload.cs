/*
 * Presents an image-upload control: a styled box with a localized "change" label, covered by a
 * transparent `InputFile`. A click anywhere in the box therefore opens the file picker. When a
 * file is chosen, the component forwards that file to its `OnFileSelected` callback and
 * re-renders. The component never reads or stores the file itself.
 */
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;

namespace Evvitor.App.Navigator.UI.Shared.Ui;

[Authorize]
public class FormImageUpload : ComponentBase
{
    [Parameter] public EventCallback<Microsoft.AspNetCore.Components.Forms.IBrowserFile> OnFileSelected { get; init; }

    [Inject] private IDateService DateService { get; set; } = null!;
    [Inject] private INavigationService NavigationService { get; set; } = null!;
    [Inject] private IStringLocalizer<SharedResources> Localizer { get; set; } = null!;
    [Inject] private IDispatcher Dispatcher { get; set; } = null!;

    /// <summary>
    /// A change event without a file returns early, so the parent callback only ever receives a
    /// non-null file.
    /// </summary>
    private async Task OnChange(Microsoft.AspNetCore.Components.Forms.InputFileChangeEventArgs e)
    {
        if (e.File == null)
        {
            return;
        }

        await OnFileSelected.InvokeAsync(e.File);
        // Re-renders after the parent's callback has finished.
        StateHasChanged();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "mt-1 flex items-center");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "flex");
        builder.OpenElement(4, "div");
        // The `focus-within` classes restyle the box when the invisible file input inside it takes
        // keyboard focus.
        builder.AddAttribute(5, "class",
            "relative flex items-center cursor-pointer py-3 px-4 text-trueGray-500 bg-white rounded-md " +
            "transition-all duration-300 outline-none ring-1 ring-inset ring-transparent ring-trueGray-200 " +
            "hover:ring-trueGray-400 hover:text-trueGray-600 focus-within:ring-2 focus-within:ring-trueGray-800 " +
            "focus-within:text-trueGray-800");

        builder.OpenElement(6, "label");
        builder.AddAttribute(7, "for", "slide-image");
        // `pointer-events-none` lets clicks on the label text pass through to the transparent
        // `InputFile` stretched over the box.
        builder.AddAttribute(8, "class", "relative text-sm font-normal text-trueGray-500 pointer-events-none");
        builder.OpenElement(9, "span");
        builder.AddContent(10, (string)Localizer["Widget_ImageUpload_Change"]);
        builder.CloseElement();
        builder.AddMarkupContent(11, "\r\n                <span class=\"sr-only\"></span>");
        builder.CloseElement();
        builder.AddMarkupContent(12, "\r\n            ");

        builder.OpenComponent<InputFile>(13);
        builder.AddComponentParameter(14, nameof(InputFile.OnChange),
            EventCallback.Factory.Create<InputFileChangeEventArgs>(this, OnChange));
        // `InputFile` passes unmatched parameters such as `class` to its `<input>`. Here they
        // stretch it over the whole box at zero opacity.
        builder.AddComponentParameter(15, "class",
            "absolute inset-0 w-full h-full opacity-0 cursor-pointer border-trueGray-200 rounded-md");
        builder.CloseComponent();

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }
}
