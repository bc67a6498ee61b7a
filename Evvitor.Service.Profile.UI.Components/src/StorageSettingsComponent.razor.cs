/*
 * Lets a user change a storage's logo and name for a company and save both through the profile
 * client. On initialization it loads the accepted MIME types, the current logo URL and the storage
 * name, falling back to the default parameters when the client returns no value. A chosen file is
 * type-checked, resized by the browser where possible and previewed as a data URL; Save then sends
 * the stream and the trimmed name together. Outcomes go to the parent through the four callbacks,
 * while _isLoading and _isSaving drive the spinners and the save button's disabled state.
 */
#nullable enable
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using Evvitor.Service.Profile.Client.Services;
using Evvitor.Service.Profile.UI.Components.Resources;


namespace Evvitor.Service.Profile.UI.Components;

public class StorageSettingsComponent : ComponentBase
{
    [Parameter]
    public EventCallback OnCanceled { get; init; }
    [Parameter]
    public EventCallback<string> OnError { get; init; }
    [Parameter]
    public EventCallback<string> OnFailed { get; init; }
    [Parameter]
    public EventCallback<string> OnSaved { get; init; }
    [Parameter]
    public string CompanyId { get; init; } = string.Empty;
    [Parameter]
    public Guid StorageId { get; init; }
    [Parameter]
    public string DefaultLogoUrl { get; init; } = string.Empty;
    [Parameter]
    public string DefaultStorageName { get; init; } = string.Empty;

    [Inject]
    private ILogger<StorageSettingsComponent> Logger { get; init; } = default!;
    [Inject]
    private IStringLocalizer<SharedResources> Localizer { get; set; } = default!;
    [Inject]
    private IMimeTypeService MimeTypeService { get; init; } = default!;
    [Inject]
    private Evvitor.Service.Profile.Client.ProfileClient.IProfileClient ProfileClient { get; init; } = default!;

    /// <summary>
    /// Comma-joined MIME list for the file input's accept attribute, set once in
    /// OnInitializedAsync.
    /// </summary>
    private string AcceptedContentTypes = string.Empty;
    /// <summary>
    /// Bounds for RequestImageFileAsync, which scales the image to fit within 200 by 50 pixels.
    /// </summary>
    private const int MAX_HEIGHT = 50;
    private const int MAX_WIDTH = 200;
    private bool _isLoading;
    private bool _isSaving;
    /// <summary>
    /// Save is disabled while loading or saving, or when there is neither a non-blank name nor a
    /// new logo. Example: a name of only spaces with no file gives disabled, while the same name
    /// with a chosen file enables Save.
    /// </summary>
    private bool IsSaveDisabled => _isLoading || (string.IsNullOrEmpty(NewStorageName?.Trim()) && NewLogo == null) || _isSaving;
    /// <summary>
    /// Null shows no image. Otherwise it holds the fetched URL, DefaultLogoUrl, or a base64 data
    /// URL of the chosen file.
    /// </summary>
    private string? LogoSrc { get; set; }
    private IBrowserFile? NewLogo { get; set; }
    private string? NewStorageName { get; set; }
    /// <summary>
    /// The saved name is shown only as a placeholder, so the input starts empty. NewStorageName
    /// holds only what the user types.
    /// </summary>
    private string StorageNamePlaceHolder { get; set; } = string.Empty;

    protected override async Task OnInitializedAsync()
    {
        // Set before the first await, so a render that happens while GetCompanyLogo is pending
        // already has the accept list.
        AcceptedContentTypes = string.Join(',', MimeTypeService.GetMimeTypes());
        await GetCompanyLogo();
        await base.OnInitializedAsync();
    }

    private async Task Cancel()
    {
        // Clearing LogoSrc hides the preview image until something sets it again. The placeholder
        // keeps the loaded name.
        NewLogo = null;
        NewStorageName = null;
        LogoSrc = null;
        await OnCanceled.InvokeAsync();
    }

    private async Task GetCompanyLogo()
    {
        try
        {
            // While true, the logo area shows a spinner instead of the image, and Save is
            // disabled.
            _isLoading = true;
            var result = await ProfileClient.GetCompanyLogoAsync(StorageId, CompanyId);
            if (result.Success && result.Content?.LogoUrl != null)
            {
                // The appended tick count makes each load a distinct URL, so the browser fetches
                // the image again rather than reusing a cached copy after a replacement.
                LogoSrc = $"{result.Content.LogoUrl}?DummyTicks={DateTime.Now.Ticks}";
            }
            else
            {
                LogoSrc = DefaultLogoUrl;
            }
            // The name is fetched inside the try, so an exception from either call still clears
            // _isLoading before it propagates out of OnInitializedAsync.
            await GetStorageName();
        }
        finally
        {
            _isLoading = false;
        }
        // Re-renders once the flag is cleared so the spinner gives way to the image. This is
        // skipped when an exception propagates.
        await InvokeAsync(StateHasChanged);
    }

    private string GetCssClass()
    {
        return IsSaveDisabled ? "btn--light cursor-default" : "btn--blue cursor-pointer";
    }

    private async Task GetStorageName()
    {
        var result = await ProfileClient.GetStorageNameAsync(StorageId, CompanyId);
        // Falls back to DefaultStorageName when the call fails or returns no name.
        StorageNamePlaceHolder = result.Success && result.Content?.StorageName != null ? result.Content.StorageName : DefaultStorageName;
    }

    private async Task Save()
    {
        try
        {
            _isSaving = true;
            // Null when no new logo was chosen, and then null is passed as the image. Reads are
            // capped at 5 * 1024 * 1024 = 5,242,880 bytes; a larger file makes the stream throw,
            // which lands in the catch below.
            var imageStream = NewLogo?.OpenReadStream(maxAllowedSize: 5 * 1024 * 1024);
            // Blank or whitespace-only input becomes null rather than an empty string; any other
            // input is trimmed. Example: "  Main  " is sent and reported as "Main".
            string? storageName = string.IsNullOrWhiteSpace(NewStorageName) ? null : NewStorageName.Trim();
            var result = await ProfileClient.CreateOrReplaceStorageSettingsAsync(StorageId, CompanyId, imageStream, storageName);
            if (result.Success)
            {
                // The parent receives the trimmed name, or null when the name was left blank.
                await OnSaved.InvokeAsync(storageName);
            }
            else
            {
                // A failed result goes to the parent as a localized text. An exception from the
                // client or the stream goes the same way through the catch; the finally resets the flag.
                await OnError.InvokeAsync(Localizer["UI_Save_Exception"]);
            }
        }
        catch (Exception ex)
        {
            // The full exception is logged, while the parent gets only the generic localized text.
            Logger.LogError(ex, "Message: {message}", ex.Message);
            await OnError.InvokeAsync(Localizer["UI_Save_Exception"]);
        }
        finally
        {
            _isSaving = false;
        }
    }

    private async Task UploadFiles(InputFileChangeEventArgs e)
    {
        var file = e.File;
        // A rejected type stops here through OnFailed, leaving any earlier NewLogo and preview
        // untouched.
        if (!MimeTypeService.ContainsMimeType(file.ContentType))
        {
            await OnFailed.InvokeAsync(Localizer["UI_InvalidFileExtension"]);
            return;
        }
        try
        {
            // Asks the browser for a copy in the same content type, resized to fit MAX_WIDTH by
            // MAX_HEIGHT.
            NewLogo = await file.RequestImageFileAsync(file.ContentType, MAX_WIDTH, MAX_HEIGHT);
        }
        catch (InvalidOperationException ex)
        {
            Logger.LogError(ex, "Message: {message}, File.ContentType: {ContentType}", ex.Message, file.ContentType);
            // When resizing throws InvalidOperationException, the unresized file is kept so the
            // upload can still go ahead. Other exceptions propagate.
            NewLogo = file;
        }
        // Reads the whole chosen file into memory for the preview. Passing NewLogo.Size as the
        // limit allows any size here, unlike the 5 MiB cap applied in Save.
        var fileContent = new StreamContent(NewLogo.OpenReadStream(NewLogo.Size));
        var data = await fileContent.ReadAsByteArrayAsync();
        // The preview replaces the fetched logo in the image element with the file's bytes as
        // base64.
        LogoSrc = "data:image/png;base64," + Convert.ToBase64String(data);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "mb-8");
        builder.OpenElement(2, "h2");
        builder.AddAttribute(3, "class", "text-xl font-bold mb-1");
        builder.AddContent(4, Localizer["UI_StorageSettings"].Value);
        builder.CloseElement();
        builder.OpenElement(6, "p");
        builder.AddAttribute(7, "class", "text-trueGray-500 text-sm");
        builder.AddContent(8, Localizer["UI_StorageSettings_Description"].Value);
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", "flex gap-4");

        builder.OpenElement(12, "div");
        builder.AddAttribute(13, "class", "w-64");
        builder.OpenElement(14, "label");
        builder.AddAttribute(15, "for", "logo");
        builder.AddAttribute(16, "class", "block text-sm font-medium text-trueGray-700");
        builder.AddContent(17, Localizer["UI_CompanyLogo"].Value);
        builder.CloseElement();
        builder.OpenElement(19, "div");
        builder.AddAttribute(20, "class", "mt-2 flex justify-center rounded border border-dashed border-trueGray-300 px-2 py-4");
        // A spinner shows while loading; otherwise the image shows when LogoSrc is set. The file
        // input below is emitted in both cases.
        if (_isLoading)
        {
            builder.AddMarkupContent(21, "<i class=\"text-trueGray-400 far px-2 py-1 fa-spin fa-spinner-third\"></i>");
        }
        else if (LogoSrc != null)
        {
            builder.OpenElement(22, "img");
            builder.AddAttribute(23, "data-id", "imgLogo");
            builder.AddAttribute(24, "src", LogoSrc);
            builder.AddAttribute(25, "title", Localizer["UI_CompanyLogo"].Value);
            builder.CloseElement();
        }
        // The input is visually hidden by sr-only. The Change label below targets its id
        // file-upload, so clicking the label opens the file picker.
        builder.OpenComponent<InputFile>(26);
        builder.AddComponentParameter(27, "id", "file-upload");
        builder.AddComponentParameter(28, "OnChange", EventCallback.Factory.Create<InputFileChangeEventArgs>(this, UploadFiles));
        builder.AddComponentParameter(29, "class", "sr-only");
        builder.AddComponentParameter(30, "accept", AcceptedContentTypes);
        builder.CloseComponent();
        builder.CloseElement();
        builder.OpenElement(32, "div");
        builder.AddAttribute(33, "class", "flex gap-1 mt-4");
        builder.OpenElement(34, "label");
        builder.AddAttribute(35, "for", "file-upload");
        builder.AddAttribute(36, "class", "btn border border-trueGray-300 cursor-pointer");
        builder.OpenElement(37, "span");
        builder.AddContent(38, Localizer["UI_UploadFile_Change"].Value);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(40, "div");
        builder.AddAttribute(41, "class", "flex-1");
        builder.OpenElement(42, "label");
        builder.AddAttribute(43, "for", "storageName");
        builder.AddAttribute(44, "class", "block text-sm font-medium text-trueGray-700");
        builder.AddContent(45, Localizer["UI_StorageName"].Value);
        builder.CloseElement();
        builder.OpenElement(47, "div");
        builder.AddAttribute(48, "class", "mt-2");
        builder.OpenElement(49, "div");
        builder.AddAttribute(50, "class", "flex rounded shadow-sm ring-1 ring-inset ring-trueGray-300 focus-within:ring-2 focus-within:ring-inset focus-within:ring-blue-600");
        builder.OpenElement(51, "input");
        builder.AddAttribute(52, "data-id", "input-storagename");
        builder.AddAttribute(53, "type", "text");
        builder.AddAttribute(54, "name", "storageName");
        builder.AddAttribute(55, "id", "storageName");
        builder.AddAttribute(56, "class", "block flex-1 border-0 bg-transparent py-1.5 px-2 text-trueGray-700 placeholder:text-trueGray-400 focus:ring-0 text-sm");
        builder.AddAttribute(57, "placeholder", StorageNamePlaceHolder);
        // The value and onchange attributes form a two-way binding: the input shows NewStorageName
        // and writes typed text back on change. SetUpdatesAttributeName tells the renderer that
        // the browser changes value itself.
        builder.AddAttribute(58, "value", BindConverter.FormatValue(NewStorageName));
        builder.AddAttribute(59, "onchange", EventCallback.Factory.CreateBinder(this, value => NewStorageName = value, NewStorageName));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(61, "div");
        builder.AddAttribute(62, "class", "flex mt-8 justify-end");
        builder.OpenElement(63, "button");
        builder.AddAttribute(64, "data-id", "btnCancel");
        builder.AddAttribute(65, "class", "btn");
        builder.AddAttribute(66, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Cancel));
        builder.AddContent(67, Localizer["UI_Cancel"].Value);
        builder.CloseElement();
        builder.OpenElement(69, "button");
        builder.AddAttribute(70, "data-id", "btnSave");
        builder.AddAttribute(71, "class", "btn " + GetCssClass());
        // Uses the same IsSaveDisabled as GetCssClass, so the styling and the disabled state stay
        // in step.
        builder.AddAttribute(72, "disabled", IsSaveDisabled);
        builder.AddAttribute(73, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Save));
        // While saving, the button label is replaced by a spinner.
        if (_isSaving)
        {
            builder.AddMarkupContent(74, "<i class=\"text-trueGray-400 far px-2 fa-spin fa-spinner-third\"></i>");
        }
        else
        {
            builder.AddContent(75, Localizer["UI_Save"].Value);
        }
        builder.CloseElement();
        builder.CloseElement();
    }
}
