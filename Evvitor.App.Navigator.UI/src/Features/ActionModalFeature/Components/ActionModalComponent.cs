/*
 * Renders a modal form for creating a request, optionally tied to a selected element, and sends it
 * through the service bus API. The modal's visibility and selected element live in the Fluxor
 * ActionModalState. The component subscribes to SetActionModalVisibilityAction so that each
 * opening clears the form, and closing dispatches actions that hide the modal. Field values and
 * validation styles are component properties that the hand-written render tree reads, and child
 * components report the element, assignee and participants back through callbacks. Submit builds a
 * RequestDto from these fields plus the global user, company and storage, checks title, category
 * and severity, sends the request, and then either closes or shows the returned error key.
 */
using Fluxor;
using Fluxor.Blazor.Web.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.Models.DataTransferObjects.ServiceBus;
using Evvitor.App.Navigator.Models.DataTransferObjects;
using Evvitor.App.Navigator.Models;
using Evvitor.App.Navigator.UI.Features.ActionModalFeature.Models;
using Evvitor.App.Navigator.UI.Features.ActionModalFeature.Store.Actions;
using Evvitor.App.Navigator.UI.Features.ActionModalFeature.Store;
using Evvitor.App.Navigator.UI.Features.GlobalFeature.Store;
using Evvitor.App.Navigator.UI.Features.LearnMoreModalFeature;
using Evvitor.App.Navigator.UI.Models;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using Evvitor.App.Navigator.UI.Utils;
using System.Globalization;
using System.Linq.Expressions;
using Syncfusion.Blazor.RichTextEditor;

namespace Evvitor.App.Navigator.UI.Features.ActionModalFeature.Components
{
    [Authorize]
    public class ActionModalComponent : FluxorComponent
    {
        #region Fields
        /// <summary>
        /// Sent as Context.ProductId on every submitted request.
        /// </summary>
        private const string PRODUCT_ENVIRONMENT_ID = "evvitor";
        #endregion

        #region Properties

        public string RelatedElementAuthorValue { get; set; } = string.Empty;

        /// <summary>
        /// Id reported by AssignedToComponent. Submit sends it as AssignedTo, except that the
        /// Guid.Empty string becomes an empty string; null passes through as null.
        /// </summary>
        public string? AssignedToUserId { get; set; }

        /// <summary>
        /// CSS classes appended to the category label and dropdown text. Submit sets a red text
        /// class when no category is chosen, and SetSubType clears it.
        /// </summary>
        internal string? CategoryStyle { get; set; }

        internal string? Description { get; set; }

        /// <summary>
        /// Bound to the date input and sent as DueDate; null while no date is picked.
        /// </summary>
        internal DateTime? InputFeedbackRequestedUntil { get; set; }

        /// <summary>
        /// Counterpart of CategoryStyle for the severity label and dropdown, set by Submit and
        /// cleared by SetServity.
        /// </summary>
        internal string? SeverityStyle { get; set; }

        /// <summary>
        /// Inline style of the error box: display:none hides it, and an empty string lets it show,
        /// which Submit and HandleServiceBusResult use on failure.
        /// </summary>
        internal string? SubmitRequestValidationErrorStyle { get; set; }

        internal string? Title { get; set; }

        /// <summary>
        /// Class suffixes that switch between the normal title label and the missing-title label;
        /// Submit changes them when the title is blank.
        /// </summary>
        internal string? TitleMissingStyle { get; set; }

        internal string? TitleNotMissingStyle { get; set; }

        /// <summary>
        /// Lets the component react to store actions; every subscription made through it is removed
        /// in Dispose.
        /// </summary>
        [Inject]
        private IActionSubscriber ActionSubscriber { get; init; }

        [Inject]
        private IDateService DateService { get; set; }

        /// <summary>
        /// Checked for the request_mail_from_navigator flag, which changes both the SentBy value
        /// and the SendRequest call.
        /// </summary>
        [Inject]
        private Evvitor.App.Navigator.UI.Services.IFeatureService FeatureService { get; init; }

        /// <summary>
        /// Source of the current user, company, storage and facets; FluxorComponent re-renders when
        /// this injected state changes.
        /// </summary>
        [Inject]
        private IState<GlobalState> GlobalState { get; init; }

        [Inject]
        private IStringLocalizer<SharedResources> Localizer { get; set; }

        [Inject]
        private INavigationService NavigationService { get; set; }

        [Inject]
        private IDispatcher Dispatcher { get; set; }

        [Inject]
        private Evvitor.App.Navigator.UI.Services.IServiceBusApi ServiceBusApi { get; init; }

        /// <summary>
        /// Holds the modal's visibility and selected element; BuildRenderTree renders nothing while
        /// IsVisible is false.
        /// </summary>
        [Inject]
        private IState<ActionModalState> State { get; init; }

        /// <summary>
        /// Re-evaluated on every render, so the disabled created-on input shows today's local date
        /// in the current culture's short date pattern rather than a stored creation time.
        /// </summary>
        private static string CurrentDate => DateTime.Now.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern);

        /// <summary>
        /// Read from GlobalState on each access, so it reflects the logged-in user at both render
        /// and submit time.
        /// </summary>
        private Evvitor.App.Navigator.Models.DataTransferObjects.UserDto CreatedBy
        {
            get
            {
                return this.GlobalState.Value.UserInfo;
            }
        }
        /// <summary>
        /// Localization key shown in the error box: either the fixed validation key or the body of
        /// a failed API response.
        /// </summary>
        private string ErrorMessageKey { get; set; } = string.Empty;


        /// <summary>
        /// Null means no severity has been chosen, which Submit treats as a validation failure.
        /// </summary>
        private Severity? Severity { get; set; }

        private string? SeverityMessageStyle { get; set; }

        private bool ShowLearnMoreModal { get; set; }

        /// <summary>
        /// Rebuilt by each Submit and also passed to the EditForm as its model.
        /// </summary>
        private RequestDto requestDto { get; set; } = new RequestDto();

        /// <summary>
        /// Null means no category has been chosen, which fails validation.
        /// </summary>
        private SubType? SubType { get; set; }

        /// <summary>
        /// Replaced as a whole by RequestParticipantsComponent's callback; Submit maps it to
        /// participant ids.
        /// </summary>
        private List<UserRef> UsersToInform { get; set; } = new List<UserRef>();

        /// <summary>
        /// Toolbar commands for the description editor, passed to its toolbar settings.
        /// </summary>
        private List<ToolbarItemModel> Tools = new List<ToolbarItemModel>()
    {
        new ToolbarItemModel() { Command = ToolbarCommand.Bold },
        new ToolbarItemModel() { Command = ToolbarCommand.Italic },
        new ToolbarItemModel() { Command = ToolbarCommand.Underline },
        new ToolbarItemModel() { Command = ToolbarCommand.OrderedList },
        new ToolbarItemModel() { Command = ToolbarCommand.UnorderedList },
        new ToolbarItemModel() { Command = ToolbarCommand.Formats },
        new ToolbarItemModel() { Command = ToolbarCommand.Alignments },
        new ToolbarItemModel() { Command = ToolbarCommand.Undo }
    };

        #endregion Properties

        #region Functions

        /// <summary>
        /// Unsubscribes so the visibility callback is not invoked on a disposed component.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            ActionSubscriber.UnsubscribeFromAllActions(this);

            base.Dispose(disposing);
        }

        protected override Task OnInitializedAsync()
        {
            // Reacts to visibility actions dispatched from anywhere, including this component's
            // own Close. Only an action with IsVisible true resets the form, so each opening
            // starts empty and hiding leaves the fields untouched.
            ActionSubscriber.SubscribeToAction<SetActionModalVisibilityAction>(this, action =>
            {
                if (action.IsVisible)
                {
                    InitializeForm();
                }
            });

            // Starting styles: the severity message and error box are hidden, and the category and
            // severity labels carry no error class.
            this.SeverityMessageStyle = "display:none";
            this.TitleNotMissingStyle = "display:inherit";
            this.TitleMissingStyle = "block";
            this.CategoryStyle = string.Empty;
            this.SeverityStyle = string.Empty;
            this.SubmitRequestValidationErrorStyle = "display:none";
            return base.OnInitializedAsync();
        }

        /// <summary>
        /// Resets the entered values, the error key and every validation style. AssignedToUserId
        /// and UsersToInform are not reset here; they change only through the child callbacks.
        /// </summary>
        private void ClearForm()
        {
            this.Description = null;
            this.Title = null;
            this.Severity = null;
            this.SubType = null;
            this.SeverityStyle = string.Empty;
            this.CategoryStyle = string.Empty;
            this.SeverityMessageStyle = "display:none";
            TitleNotMissingStyle = string.Empty;
            this.SubmitRequestValidationErrorStyle = "display:none";
            TitleMissingStyle = "block";
            this.InputFeedbackRequestedUntil = null;
            this.ErrorMessageKey = string.Empty;
        }

        /// <summary>
        /// The element is cleared and the modal hidden through the store, and the style fields are
        /// reset here. Title, Description and the other values stay until the next opening calls
        /// ClearForm.
        /// </summary>
        private void Close()
        {

            // The null! only silences the nullable warning; the store's element is set to null.
            Dispatcher.Dispatch(new SetActionModalElementAction(null!));
            Dispatcher.Dispatch(new SetActionModalVisibilityAction(false));
            this.SeverityStyle = string.Empty;
            this.CategoryStyle = string.Empty;
            this.SeverityMessageStyle = "display:none";
            TitleNotMissingStyle = string.Empty;
            this.SubmitRequestValidationErrorStyle = "display:none";
            TitleMissingStyle = "block";
        }

        private void CloseLearnMoreModal()
        {
            this.ShowLearnMoreModal = false;
        }

        /// <summary>
        /// Returns true for a success status. Otherwise the Content of a Refit ApiException becomes
        /// the error key; for any other error type the key is null, so the box shows with no text.
        /// The box is made visible and the component re-renders at once.
        /// </summary>
        private bool HandleServiceBusResult(Refit.IApiResponse apiResponse)
        {
            if (apiResponse.IsSuccessStatusCode)
                return true;

            this.ErrorMessageKey = (apiResponse.Error as Refit.ApiException)?.Content;
            this.SubmitRequestValidationErrorStyle = string.Empty;

            StateHasChanged();

            return false;
        }

        /// <summary>
        /// Runs whenever the modal opens; it only delegates to ClearForm.
        /// </summary>
        private void InitializeForm()
        {
            ClearForm();
        }

        private void OnAssignedToChanged(string assignedToId)
        {
                   this.AssignedToUserId = assignedToId;
        }

        /// <summary>
        /// Stores the choice in the store rather than locally, so the search field,
        /// AssignedToComponent and Submit all read the same State.Value.Element.
        /// </summary>
        private void OnElementSelect(UiElement element)
        {
            Dispatcher.Dispatch(new SetActionModalElementAction(element));
            StateHasChanged();
        }

        private void OnUsersToInformChanged(List<UserRef> usersToInform)
        {
            this.UsersToInform = usersToInform;
        }

        /// <summary>
        /// Choosing a value also removes the red error class left by a failed Submit.
        /// </summary>
        private void SetServity(Severity severity)
        {
            this.Severity = severity;
            this.SeverityStyle = string.Empty;
        }

        private void SetSubType(SubType subType)
        {
            this.SubType = subType;
            this.CategoryStyle = string.Empty;
        }

        private void ShowLearnMoreModalHandler()
        {
            this.ShowLearnMoreModal = true;
        }

        /// <summary>
        /// Builds the request first, then marks missing required fields, and sends only when title,
        /// category and severity are all present. requestDto is therefore replaced even when
        /// validation fails.
        /// </summary>
        private async Task Submit()
        {
            var element = default(ElementDto?);

            // Without a selected element, RelatedTo stays null.
            if (State.Value.Element is not null)
            {
                // The container id and version become strings. The element name becomes a
                // one-entry title list tagged with the current culture's LCID, for example 1033
                // under en-US.
                element = new ElementDto
                {
                    Id = State.Value.Element.ContainerId.ToString(),
                    PermaLink = State.Value.Element.Url,
                    Title = new List<AttributeDto> { new AttributeDto
                    {
                        Value = State.Value.Element.Name,
                        Culture = CultureInfo.CurrentCulture.LCID
                    } },
                    VersionId = State.Value.Element.VersionId.ToString()
                };
            }

            // Participants drops null entries. Severity and SubType are sent as lowercased enum
            // member names, or null when unset. SentBy is the creator's full name when
            // request_mail_from_navigator is on and the creator's id otherwise. Each call creates
            // a new Guid id and a UTC SentOn.
            this.requestDto = new RequestDto
            {
                AssignedTo = this.AssignedToUserId != Guid.Empty.ToString() ? this.AssignedToUserId : string.Empty,
                Company = this.GlobalState.Value.CurrentCompany.Id,
                Context = new EvvitorCoreContextDto
                {
                    ProductId = PRODUCT_ENVIRONMENT_ID,
                    ProductInstanceId = this.GlobalState.Value.UserInfo.CurrentStorage.Id,
                    ProductEnvironmentId = this.GlobalState.Value.UserInfo.CurrentStorage.ProductEnvironmentId
                },
                Culture = CultureInfo.CurrentCulture.LCID,
                Description = this.Description ?? string.Empty,
                Id = Guid.NewGuid().ToString(),
                DueDate = this.InputFeedbackRequestedUntil,
                Event = "created",
                Participants = this.UsersToInform.Select(u => u?.UserId.ToString()).Where(e => e is not null).ToList(),
                RelatedTo = element,
                SentBy = this.FeatureService.IsActivated("request_mail_from_navigator") ? this.CreatedBy.FullName : this.CreatedBy.Id,
                SentOn = DateTime.UtcNow,
                Severity = this.Severity?.ToString().ToLower(),
                SubType = this.SubType?.ToString().ToLower(),
                Title = this.Title ?? string.Empty
            };

            // For an unset nullable enum, ToString() returns an empty string, so
            // IsNullOrWhiteSpace is true and the label turns red. A set value yields its member
            // name, which clears the class.
            this.CategoryStyle = string.IsNullOrWhiteSpace(this.SubType.ToString()) ? "!text-red-500" : string.Empty;
            this.SeverityStyle = string.IsNullOrWhiteSpace(this.Severity.ToString()) ? "!text-red-500" : string.Empty;
            if (string.IsNullOrWhiteSpace(this.Title))
            {
                // The ! prefix marks these utilities as important, so they override the base
                // hidden class on the missing-title label and hide the normal label.
                this.TitleMissingStyle = "!text-red-500 !block";
                this.TitleNotMissingStyle = "!hidden";
            }

            // validation
            if (string.IsNullOrWhiteSpace(this.Title) || string.IsNullOrWhiteSpace(this.Severity.ToString()) || string.IsNullOrWhiteSpace(this.SubType.ToString()))
            {
                // Shows the generic validation message. Nothing is sent in this case, because the
                // condition below repeats the same three checks.
                this.ErrorMessageKey = "SubmitRequest_Validation_Error";
                this.SubmitRequestValidationErrorStyle = string.Empty;
            }

            // The && short-circuits, so the API is called only for a valid form and only that
            // response reaches HandleServiceBusResult. The same feature flag used for SentBy is
            // passed to SendRequest. When the response fails, the modal stays open with the error
            // shown.
            if (!string.IsNullOrWhiteSpace(this.Title) && !string.IsNullOrWhiteSpace(this.SubType.ToString()) && !string.IsNullOrWhiteSpace(this.Severity.ToString()) && HandleServiceBusResult(await this.ServiceBusApi.SendRequest(this.requestDto, this.FeatureService.IsActivated("request_mail_from_navigator"))))
            {
                Close();
            }
        }

        #endregion Functions

        #region Rendering

        /// <summary>
        /// While hidden, nothing is rendered. When visible, the dialog is wrapped in an EditForm
        /// over requestDto with a DataAnnotationsValidator and a ValidationSummary, and
        /// OnValidSubmit runs Submit.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (!State.Value.IsVisible)
                return;

            builder.OpenComponent<EditForm>(0);
            builder.AddComponentParameter(1, "Model", requestDto);
            builder.AddComponentParameter(2, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, Submit));
            // ChildContent is a RenderFragment<EditContext> with its own builder, so BuildDialog
            // must write into content, not into the outer builder.
            builder.AddAttribute(3, "ChildContent", (RenderFragment<EditContext>)(context => content =>
            {
                content.OpenComponent<DataAnnotationsValidator>(4);
                content.CloseComponent();
                content.OpenComponent<ValidationSummary>(5);
                content.CloseComponent();
                BuildDialog(content);
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Sequence numbers are grouped in ranges per helper: header from 30, error from 60,
        /// sections from 80, 120 and 300, and buttons from 360. This keeps them unique and stable
        /// within the fragment, which Blazor's diffing relies on.
        /// </summary>
        private void BuildDialog(RenderTreeBuilder builder)
        {
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "relative");
            builder.AddAttribute(12, "aria-labelledby", "modal-title");
            builder.AddAttribute(13, "role", "dialog");
            builder.AddAttribute(14, "aria-modal", "true");
            // Semi-transparent backdrop behind the dialog panel.
            builder.AddMarkupContent(15, "<div class=\"fixed z-[9] inset-0 bg-black bg-opacity-25 transition-opacity\"></div>");
            builder.OpenElement(16, "div");
            builder.AddAttribute(17, "class", "fixed z-10 inset-0");

            // While ShowLearnMoreModal is set, the learn-more modal renders inside the fixed
            // container, ahead of the dialog panel. Its OnClose clears the flag.
            if (ShowLearnMoreModal)
            {
                builder.OpenComponent<LearnMoreModalComponent>(18);
                builder.AddComponentParameter(19, "OnClose", EventCallback.Factory.Create(this, CloseLearnMoreModal));
                builder.AddComponentParameter(20, "LinkTarget", Localizer["LearnMore_SubmitRequest_LinkTarget"].Value);
                builder.AddComponentParameter(21, "EmbeddedUrl", Localizer["LearnMore_SubmitRequest_EmbeddedUrl"].Value);
                builder.CloseComponent();
            }

            builder.OpenElement(22, "div");
            builder.AddAttribute(23, "class", "flex items-end sm:items-start justify-center h-screen p-4 pt-20 text-center overflow-hidden");
            builder.OpenElement(24, "div");
            builder.AddAttribute(25, "class", "relative bg-white rounded-lg px-4 pt-5 pb-4 text-left overflow-y-auto overscroll-contain scrollbar-thin scrollbar-thumb-trueGray-300 scrollbar-track-transparent scrollbar-thumb-rounded-full scrollbar-track-rounded-full shadow-xl transform transition-all sm:max-w-lg sm:w-full md:max-w-2xl lg:max-w-3xl sm:p-6 max-h-[90%]");

            BuildHeader(builder);
            BuildErrorMessage(builder);

            builder.OpenElement(70, "div");
            builder.AddAttribute(71, "class", "mt-4 divide-y divide-trueGray-200 space-y-6");
            BuildReferenceSection(builder);
            BuildDetailsSection(builder);
            BuildDescriptionSection(builder);
            builder.CloseElement();

            BuildButtons(builder);

            // Closes, in order, the panel, the centering div, the fixed container and the outer
            // dialog div.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Title row with the localized header and an icon button that runs Close, the same handler
        /// as Cancel.
        /// </summary>
        private void BuildHeader(RenderTreeBuilder builder)
        {
            builder.OpenElement(30, "div");
            builder.OpenElement(31, "div");
            builder.AddAttribute(32, "class", "flex items-center justify-between");
            builder.OpenElement(33, "div");
            builder.AddAttribute(34, "class", "flex items-center");
            builder.AddMarkupContent(35, "<div class=\"border border-trueGray-400 rounded-full w-6 h-6 mr-4\"></div>");
            builder.OpenElement(36, "h3");
            builder.AddAttribute(37, "class", "text-lg font-bold text-trueGray-800");
            builder.AddAttribute(38, "id", "modal-title");
            builder.AddContent(39, Localizer["ActionModal_Header"].Value);
            builder.CloseElement();
            builder.CloseElement();
            builder.OpenElement(40, "div");
            builder.AddAttribute(41, "class", "flex items-center space-x-4");
            builder.OpenElement(42, "button");
            builder.AddAttribute(43, "type", "button");
            builder.AddAttribute(44, "class", "text-trueGray-400 flex items-center justify-center text-center w-7 h-7 rounded transition-all duration-300 outline-none hover:bg-trueGray-200 focus:ring-2 focus:ring-trueGray-400");
            builder.AddAttribute(45, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Close));
            builder.AddMarkupContent(46, "<i class=\"fas fa-xmark translate-y-[1px]\"></i>");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Rendered whenever the dialog is; its visibility comes from the inline style, and the
        /// localized text is added only when a key is set.
        /// </summary>
        private void BuildErrorMessage(RenderTreeBuilder builder)
        {
            builder.OpenElement(60, "div");
            builder.AddAttribute(61, "class", "mt-2 rounded bg-red-100 text-red-500 py-1.5 px-2 text-sm");
            builder.AddAttribute(62, "style", SubmitRequestValidationErrorStyle);
            if (!string.IsNullOrWhiteSpace(ErrorMessageKey))
            {
                builder.AddContent(63, Localizer[ErrorMessageKey].Value);
            }
            builder.CloseElement();
        }

        /// <summary>
        /// Uses sequence numbers starting at 0, so every caller wraps it in OpenRegion, which gives
        /// the nested frames their own numbering.
        /// </summary>
        private void BuildSectionHeading(RenderTreeBuilder builder, string titleKey, string linkKey)
        {
            builder.OpenElement(0, "div");
            builder.OpenElement(1, "h4");
            builder.AddAttribute(2, "class", "font-medium text-trueGray-600");
            builder.AddContent(3, Localizer[titleKey].Value);
            builder.CloseElement();
            builder.OpenElement(4, "p");
            builder.AddAttribute(5, "class", "text-trueGray-500 text-sm");
            builder.AddContent(6, Localizer[linkKey].Value);
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Element search plus a learn-more link. The selected element comes from the store, and a
        /// new choice goes back through OnElementSelect.
        /// </summary>
        private void BuildReferenceSection(RenderTreeBuilder builder)
        {
            builder.OpenElement(80, "div");
            builder.AddAttribute(81, "class");
            builder.OpenElement(82, "div");
            builder.AddAttribute(83, "class", "flex items-end justify-between");
            builder.OpenRegion(84);
            BuildSectionHeading(builder, "ActionModal_Reference", "ActionModal_Reference_Link");
            builder.CloseRegion();
            builder.OpenElement(85, "a");
            builder.AddAttribute(86, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ShowLearnMoreModalHandler));
            builder.AddAttribute(87, "style", "cursor: pointer");
            builder.AddAttribute(88, "class", "underline text-sm text-trueGray-500 ");
            builder.AddContent(89, Localizer["ActionModal_Learn_More"].Value);
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenComponent<ElementSearchField>(90);
            builder.AddComponentParameter(91, "OnSelectElement", EventCallback.Factory.Create<UiElement>(this, OnElementSelect));
            builder.AddComponentParameter(92, "SelectedElement", State.Value.Element);
            builder.AddComponentParameter(93, "SingleSelectionOptions", GlobalState.Value.Facets);
            // Company and storage ids use null-conditional access, so the search field receives
            // null while either is unset.
            builder.AddComponentParameter(94, "CurrentCompanyId", GlobalState.Value.CurrentCompany?.Id);
            builder.AddComponentParameter(95, "CurrentStorageId", GlobalState.Value.UserInfo?.CurrentStorage?.Id);
            builder.CloseComponent();
            builder.CloseElement();
        }

        private void BuildDetailsSection(RenderTreeBuilder builder)
        {
            // Shared grid classes for the row, label and value of each detail below.
            const string rowClass = "py-1 sm:grid sm:grid-cols-3 sm:gap-4 sm:items-center";
            const string labelClass = "text-sm font-medium text-trueGray-500";
            const string valueClass = "mt-1 text-sm text-trueGray-800 sm:mt-0 sm:col-span-2";

            builder.OpenElement(120, "div");
            builder.AddAttribute(121, "class");
            builder.OpenElement(122, "div");
            builder.AddAttribute(123, "class", "flex items-end justify-between");
            builder.OpenRegion(124);
            BuildSectionHeading(builder, "ActionModal_Details", "ActionModal_Details_Link");
            builder.CloseRegion();
            builder.CloseElement();

            builder.OpenElement(130, "div");
            builder.AddAttribute(131, "class", "mt-4");

            // created by
            builder.OpenElement(132, "div");
            builder.AddAttribute(133, "class", rowClass);
            builder.OpenElement(134, "dt");
            builder.AddAttribute(135, "class", labelClass);
            builder.AddContent(136, Localizer["ActionModal_Details_CreatedBy"].Value);
            builder.CloseElement();
            builder.OpenElement(137, "dd");
            builder.AddAttribute(138, "class", valueClass);
            builder.OpenElement(139, "div");
            builder.AddAttribute(140, "class", "flex flex-shrink-0 items-center");
            builder.OpenElement(141, "div");
            builder.AddAttribute(142, "class", "relative w-10 h-10 flex justify-center items-center text-center bg-blue-100 text-blue-500 rounded-full");
            // Avatar circle with initials that UserUtils derives from the creator's full name.
            builder.AddContent(143, UserUtils.GetUserInitials(CreatedBy.FullName));
            builder.CloseElement();
            builder.OpenElement(144, "div");
            builder.AddAttribute(145, "class", "ml-3");
            builder.OpenElement(146, "p");
            builder.AddAttribute(147, "class", "text-sm text-trueGray-800");
            builder.AddContent(148, CreatedBy.FullName);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // assigned to
            builder.OpenElement(150, "div");
            builder.AddAttribute(151, "class", rowClass);
            builder.OpenElement(152, "dt");
            builder.AddAttribute(153, "class", labelClass);
            builder.AddContent(154, Localizer["ActionModal_Details_AssignedTo"].Value);
            builder.CloseElement();
            builder.OpenElement(155, "dd");
            builder.AddAttribute(156, "class", valueClass);
            // Receives the selected element and reports the chosen assignee id as a string to
            // OnAssignedToChanged.
            builder.OpenComponent<AssignedToComponent>(157);
            builder.AddComponentParameter(158, "Element", State.Value.Element);
            builder.AddComponentParameter(159, "OnAssignedToChanged", EventCallback.Factory.Create<string>(this, OnAssignedToChanged));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            // users to inform
            builder.OpenElement(160, "div");
            builder.AddAttribute(161, "class", rowClass);
            builder.OpenElement(162, "dt");
            builder.AddAttribute(163, "class", labelClass);
            builder.AddContent(164, Localizer["ActionModal_Details_ToInform"].Value);
            builder.CloseElement();
            builder.OpenElement(165, "dd");
            builder.AddAttribute(166, "class", valueClass);
            // Given no initial list; selections arrive only through OnUsersToInformChanged.
            builder.OpenComponent<RequestParticipantsComponent>(167);
            builder.AddComponentParameter(168, "OnUsersToInformChanged", EventCallback.Factory.Create<List<UserRef>>(this, OnUsersToInformChanged));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();

            builder.OpenElement(170, "div");
            builder.AddAttribute(171, "class", "mt-4");

            // created on
            builder.OpenElement(172, "div");
            builder.AddAttribute(173, "class", rowClass);
            builder.OpenElement(174, "dt");
            builder.AddAttribute(175, "class", labelClass);
            builder.AddContent(176, Localizer["ActionModal_Details_CreatedOn"].Value);
            builder.CloseElement();
            builder.OpenElement(177, "dd");
            builder.AddAttribute(178, "class", valueClass);
            builder.OpenElement(179, "input");
            builder.AddAttribute(180, "type", "text");
            builder.AddAttribute(181, "disabled");
            builder.AddAttribute(182, "class", "overflow-hidden pl-3 pr-2 py-1 border border-trueGray-300 text-left bg-white relative w-full rounded shadow-sm cursor-default focus:outline-none focus-within:ring-1 focus-within:ring-trueGray-400 focus-within:border-trueGray-400 text-sm disabled:bg-trueGray-100 disabled:text-trueGray-400");
            // Display only; the request carries SentOn instead of this value.
            builder.AddAttribute(183, "value", CurrentDate);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // category
            builder.OpenElement(190, "div");
            builder.AddAttribute(191, "class", rowClass);
            builder.OpenElement(192, "dt");
            // CategoryStyle is appended so that a failed Submit turns this required-field label
            // red.
            builder.AddAttribute(193, "class", labelClass + " " + CategoryStyle);
            builder.AddContent(194, Localizer["ActionModal_SubType"].Value);
            builder.AddContent(195, "*");
            builder.CloseElement();
            builder.OpenElement(196, "dd");
            builder.AddAttribute(197, "class", valueClass);
            builder.OpenRegion(198);
            // The region keeps BuildEnumDropdown's own 0-based sequence numbers apart from the
            // surrounding ones; the severity row uses the same pattern.
            BuildEnumDropdown(builder, SubType, CategoryStyle, "ActionModal_SubType_", SetSubType);
            builder.CloseRegion();
            builder.CloseElement();
            builder.CloseElement();

            // severity
            builder.OpenElement(200, "div");
            builder.AddAttribute(201, "class", rowClass);
            builder.OpenElement(202, "dt");
            builder.AddAttribute(203, "class", labelClass + " " + SeverityStyle);
            builder.AddContent(204, Localizer["ActionModal_Severity"].Value);
            builder.AddContent(205, "*");
            builder.CloseElement();
            builder.OpenElement(206, "dd");
            builder.AddAttribute(207, "class", valueClass);
            builder.OpenRegion(208);
            BuildEnumDropdown(builder, Severity, SeverityStyle, "ActionModal_Severity_", SetServity);
            builder.CloseRegion();
            builder.OpenElement(209, "div");
            builder.AddAttribute(210, "style", SeverityMessageStyle);
            builder.AddContent(211, Localizer["ActionModal_Severity_Message"].Value);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // feedback requested until
            builder.OpenElement(220, "div");
            builder.AddAttribute(221, "class", rowClass);
            builder.OpenElement(222, "dt");
            builder.AddAttribute(223, "class", labelClass);
            builder.AddContent(224, Localizer["ActionModal_Details_FeedbackRequestedUntil"].Value);
            builder.CloseElement();
            builder.OpenElement(225, "dd");
            builder.AddAttribute(226, "class", valueClass);
            builder.OpenElement(227, "input");
            builder.AddAttribute(228, "type", "date");
            builder.AddAttribute(229, "class", "overflow-hidden pl-3 pr-2 py-1 border border-trueGray-300 text-left bg-white relative w-full rounded shadow-sm cursor-default focus:outline-none focus-within:ring-1 focus-within:ring-trueGray-400 focus-within:border-trueGray-400 text-sm");
            // HTML date inputs exchange values as yyyy-MM-dd, so the value is formatted and parsed
            // with that pattern in the invariant culture, whatever the user's culture.
            builder.AddAttribute(230, "value", BindConverter.FormatValue(InputFeedbackRequestedUntil, "yyyy-MM-dd", CultureInfo.InvariantCulture));
            builder.AddAttribute(231, "onchange", EventCallback.Factory.CreateBinder(this, (DateTime? value) => InputFeedbackRequestedUntil = value, InputFeedbackRequestedUntil, "yyyy-MM-dd", CultureInfo.InvariantCulture));
            // Tells the renderer that onchange updates the value attribute, so diffing treats the
            // browser's current value as up to date.
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Renders a dropdown whose toggle shows the selected value and whose list offers every
        /// member of TEnum. Labels are localized as keyPrefix plus the member name; for example,
        /// prefix ActionModal_Severity_ with a member X looks up ActionModal_Severity_X.
        /// HideOnClick closes the list after a choice.
        /// </summary>
        private void BuildEnumDropdown<TEnum>(RenderTreeBuilder builder, TEnum? selected, string? style, string keyPrefix, Action<TEnum> onSelect)
            where TEnum : struct, Enum
        {
            builder.OpenComponent<Evvitor.Base.Components.Dropdown>(0);
            builder.AddComponentParameter(1, "HideOnClick", true);
            builder.AddAttribute(2, "Toggle", (RenderFragment)(toggle =>
            {
                toggle.OpenElement(3, "button");
                toggle.AddAttribute(4, "type", "button");
                toggle.AddAttribute(5, "class", "overflow-hidden pl-3 pr-10 py-1.5 text-left bg-white relative w-full border border-trueGray-300 rounded shadow-sm cursor-default focus:outline-none focus-within:ring-1 focus-within:ring-trueGray-400 focus-within:border-trueGray-400 sm:text-sm");
                toggle.OpenElement(6, "span");
                // The placeholder is greyed while nothing is selected, and style adds the red
                // error class after a failed submit.
                toggle.AddAttribute(7, "class", "text-sm " + (selected.HasValue ? "" : "text-trueGray-400") + " " + style);
                toggle.AddContent(8, selected.HasValue
                    ? Localizer[$"{keyPrefix}{selected.Value}"].Value
                    : Localizer["ActionModal_Choose"].Value);
                toggle.CloseElement();
                toggle.AddMarkupContent(9, "<span class=\"absolute inset-y-0 right-0 flex items-center pr-3 pointer-events-none text-trueGray-500\"><i class=\"fas fa-chevron-down\"></i></span>");
                toggle.CloseElement();
            }));
            builder.AddAttribute(10, "Content", (RenderFragment)(content =>
            {
                content.OpenElement(11, "ul");
                content.AddAttribute(12, "class", "w-full mt-2 max-w-sm max-h-80 overflow-y-auto overscroll-contain");
                // The foreach variable is fresh in each iteration, so each onclick lambda passes
                // its own value to onSelect.
                foreach (var value in Enum.GetValues<TEnum>())
                {
                    content.OpenElement(13, "li");
                    content.AddAttribute(14, "class", "relative cursor-pointer px-4 py-1.5 hover:bg-trueGray-100 transition-colors");
                    content.AddAttribute(15, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => onSelect(value)));
                    content.AddContent(16, Localizer[$"{keyPrefix}{value}"].Value);
                    content.CloseElement();
                }
                content.CloseElement();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Title input and rich-text description, sharing one bordered box under the section
        /// heading.
        /// </summary>
        private void BuildDescriptionSection(RenderTreeBuilder builder)
        {
            builder.OpenElement(300, "div");
            builder.AddAttribute(301, "class", "pt-6");
            builder.OpenElement(302, "div");
            builder.AddAttribute(303, "class", "flex items-end justify-between");
            builder.OpenRegion(304);
            BuildSectionHeading(builder, "ActionModal_Description", "ActionModal_Description_Link");
            builder.CloseRegion();
            builder.CloseElement();

            builder.OpenElement(305, "div");
            builder.AddAttribute(306, "class", "mt-4");
            builder.OpenElement(307, "div");
            builder.AddAttribute(308, "class", "border border-trueGray-300 rounded-lg shadow-sm overflow-hidden focus-within:border-trueGray-400 focus-within:ring-1 focus-within:ring-trueGray-400");
            builder.OpenElement(309, "div");
            builder.AddAttribute(310, "class", "flex items-center justify-between border-b border-trueGray-200");
            builder.OpenElement(311, "div");
            builder.AddAttribute(312, "class", "flex-1");

            builder.OpenElement(313, "label");
            builder.AddAttribute(314, "for", "title");
            // Two labels belong to the same input; TitleNotMissingStyle and TitleMissingStyle
            // decide which one is visible.
            builder.AddAttribute(315, "class", "text-trueGray-400 leading-tight text-lg block pt-2 px-3 " + TitleNotMissingStyle);
            builder.AddContent(316, Localizer["ActionModal_Description_Title"].Value);
            builder.AddContent(317, "*");
            builder.CloseElement();

            builder.OpenElement(318, "label");
            builder.AddAttribute(319, "for", "title");
            builder.AddAttribute(320, "class", "text-trueGray-400 leading-tight text-lg hidden pt-2 px-3 " + TitleMissingStyle);
            builder.AddContent(321, Localizer["ActionModal_Description_Title_Missing"].Value);
            builder.CloseElement();

            builder.OpenElement(322, "input");
            builder.AddAttribute(323, "type", "text");
            builder.AddAttribute(324, "name", "title");
            builder.AddAttribute(325, "id", "title");
            builder.AddAttribute(326, "class", "block w-full text-sm border-0 pt-0 pb-1.5 placeholder-trueGray-500 focus:ring-0");
            builder.AddAttribute(327, "placeholder", Localizer["ActionModal_Description_Title_Feedback"].Value);
            builder.AddAttribute(328, "maxlength", "81");
            builder.AddAttribute(329, "value", BindConverter.FormatValue(Title));
            // The oninput binder updates Title on every keystroke, so Submit sees the current text
            // without waiting for a change event.
            builder.AddAttribute(330, "oninput", EventCallback.Factory.CreateBinder(this, (string? value) => Title = value, Title));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(331, "div");
            builder.AddAttribute(332, "id", "description");
            builder.AddAttribute(333, "class", "block w-full pt-0 pb-2 border-0 placeholder-trueGray-500 focus:ring-0 text-sm resize-y");
            builder.OpenComponent<SfRichTextEditor>(334);
            builder.AddComponentParameter(335, "ShowCharCount", true);
            // The editor is limited to 2000 characters with a visible counter. ValueChanged writes
            // Description, and ValueExpression tells the editor which field it is bound to.
            builder.AddComponentParameter(336, "MaxLength", 2000);
            builder.AddComponentParameter(337, "Placeholder", Localizer["ActionModal_Description_Input"].Value);
            builder.AddComponentParameter(338, "Value", Description);
            builder.AddComponentParameter(339, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => Description = value));
            builder.AddComponentParameter(340, "ValueExpression", (Expression<Func<string>>)(() => Description));
            builder.AddAttribute(341, "ChildContent", (RenderFragment)(editor =>
            {
                editor.OpenComponent<RichTextEditorToolbarSettings>(342);
                editor.AddComponentParameter(343, "Items", Tools);
                editor.AddComponentParameter(344, "Type", ToolbarType.MultiRow);
                editor.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Both buttons are type=button, so they call Submit and Close directly instead of
        /// submitting the EditForm. grid-flow-row-dense with column starts puts Cancel on the left
        /// and Submit on the right on wide screens, even though Submit comes first in the markup.
        /// </summary>
        private void BuildButtons(RenderTreeBuilder builder)
        {
            builder.OpenElement(360, "div");
            builder.AddAttribute(361, "class", "mt-6 sm:grid sm:grid-cols-2 sm:gap-2 sm:grid-flow-row-dense");

            builder.OpenElement(362, "button");
            builder.AddAttribute(363, "type", "button");
            builder.AddAttribute(364, "class", "btn btn--dark w-full sm:w-auto sm:col-start-2 sm:justify-self-end");
            builder.AddAttribute(365, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Submit));
            builder.AddContent(366, Localizer["ActionModal_Button_Submit"].Value);
            builder.CloseElement();

            builder.OpenElement(367, "button");
            builder.AddAttribute(368, "type", "button");
            builder.AddAttribute(369, "class", "btn btn--white mt-2 w-full sm:w-auto sm:mt-0 sm:col-start-1 sm:justify-self-start");
            builder.AddAttribute(370, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Close));
            builder.AddContent(371, Localizer["ActionModal_Button_Cancel"].Value);
            builder.CloseElement();

            builder.CloseElement();
        }

        #endregion Rendering
    }
}
