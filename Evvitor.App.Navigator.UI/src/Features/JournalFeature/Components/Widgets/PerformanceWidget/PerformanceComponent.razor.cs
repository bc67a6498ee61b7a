/*
 * Computes the figures the performance widget shows for one process journal element. The maturity
 * and risk percentages come from the element's fractions, and the documents, risks, roles and
 * systems counts come from its aggregated related elements. Further counts are derived from the
 * Tasks and Relations parameters. OnParametersSet records the element's VersionId and the two
 * collection references, and ShouldRender lets a re-render through only when one of them changed
 * since the previous parameter set.
 */
#nullable enable

using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Evvitor.App.Navigator.UI.Features.JournalFeature.Models;
using Evvitor.App.Navigator.UI.Resources;
using Evvitor.App.Navigator.UI.Services;
using System.Globalization;

namespace Evvitor.App.Navigator.UI.Features.JournalFeature.Components.Widgets.PerformanceWidget;

[Authorize]
public partial class PerformanceComponent : ComponentBase
{
	#region Injections

	[Inject]
	private IDateService DateService { get; set; }

	[Inject]
	private INavigationService NavigationService { get; set; }

	[Inject]
	private IStringLocalizer<SharedResources> Localizer { get; set; }

	[Inject]
	private IDispatcher Dispatcher { get; set; }

	#endregion Injections

	#region Parameters

	[Parameter]
	public IProcessJournalElement Element { get; init; } = new JournalElement();

	[Parameter]
	public IEnumerable<IHasRelations> Relations { get; init; } = Enumerable.Empty<JournalElement>();

	[Parameter]
	public IEnumerable<IHasAllElementInformation> Tasks { get; init; } = Enumerable.Empty<JournalElement>();

	#endregion Parameters

	/// <summary>
	/// Both sequences are enumerated on every read, so 3 tasks and 2 relations give 5.
	/// </summary>
	private int BusinessObjectCount => Tasks.Count() + Relations.Count();

	private int DocumentCount => Element.GetAggregatedRelatedElementsCount("documents");

	private Guid _previousElementId;
	private IEnumerable<IHasRelations>? _previousRelations;

	private IEnumerable<IHasAllElementInformation>? _previousTasks;

	private int InterfaceCount => Tasks.Count(x => x.Type.Equals("processInterfacePlaceholder", StringComparison.OrdinalIgnoreCase));

	/// <summary>
	/// A missing fraction counts as 0: a fraction of 0.75 gives 75, and null gives 0.
	/// </summary>
	private float MaturityPercentage => Element.ProcessMaturityFraction.GetValueOrDefault() * 100;

	private int RiskCount => Element.GetAggregatedRelatedElementsCount("risks");

	private float RiskLevelPercentage => Element.RiskLevelFraction.GetValueOrDefault() * 100;

	/// <summary>
	/// Invariant culture keeps a decimal point, so 0.4 stays "0.4" rather than "0,4". This matters
	/// because the string is inserted into a CSS calc expression.
	/// </summary>
	private string RiskLevelString => Element.RiskLevelFraction.GetValueOrDefault().ToString(CultureInfo.InvariantCulture);

	private int RoleCount => Element.GetAggregatedRelatedElementsCount("responsibleRole", "responsibleAlternativeRole", "accountableRole", "supportedRole", "consultedRole", "informedRole");

	private int SystemCount => Element.GetAggregatedRelatedElementsCount("systems");

	private bool _shouldRender;

	protected override void OnParametersSet()
	{
		// The collections are compared by reference. A parent that passes the same instance with
		// changed contents does not trigger a re-render, while a new instance with equal contents
		// does. Blazor's first render does not consult ShouldRender.
		_shouldRender = Element.VersionId != _previousElementId || !ReferenceEquals(Tasks, _previousTasks) || !ReferenceEquals(Relations, _previousRelations);
		_previousElementId = Element.VersionId;

		_previousTasks = Tasks;
		_previousRelations = Relations;
	}

	protected override bool ShouldRender()
	{
		return _shouldRender;
	}
}
