namespace Evvitor.App.Navigator.Models.DataTransferObjects.WidgetConfiguration;

using System.Collections.Immutable;
using System.Runtime.InteropServices;

/// <summary>
/// Widget configuration.
/// </summary>
public record ResourcesWidgetConfiguration : IWidgetConfiguration
{
	/// <summary>
	/// Flag indicates whether it is the first time to call <see cref="GetQuickLinkElements"/> or not.
	/// This is used to copy over data from the obsolete <see cref="QuickLinksElements"/> (if any) to the
	/// new property <see cref="QuickLinkElements"/>.
	/// </summary>
	private bool isInitialLoad = true;

	/// <summary>
	/// Internal storage for quick link elements. Used by <see cref="GetQuickLinkElements"/> and
	/// <see cref="QuickLinkElements"/>.
	/// </summary>
	private ImmutableArray<QuickLinkElement> quickLinkElements =
		ImmutableCollectionsMarshal.AsImmutableArray(Array.Empty<QuickLinkElement>());

	/// <summary>
	/// Gets or inits the descriptions in different languages.
	/// </summary>
	public ImmutableDictionary<int, string> Descriptions { get; init; } = ImmutableDictionary<int, string>.Empty;

	/// <summary>
	/// Gets or inits the elements for clickable images.
	/// </summary>
	public ImmutableArray<ImageButtonElement> ImageButtonElements { get; init; } =
		ImmutableCollectionsMarshal.AsImmutableArray(Array.Empty<ImageButtonElement>());

	/// <summary>
	/// Gets or inits a value indicating whether the widget is enabled.
	/// </summary>
	public bool IsEnabled { get; init; } = true;

	/// <summary>
	/// Gets or inits the list of quick link elements.
	/// </summary>
	public ImmutableArray<QuickLinkElement> QuickLinkElements
	{
		// Every read goes through the one-time migration, including reads made while comparing or
		// copying the record.
		get => GetQuickLinkElements();
		// A set does not reset the migration flag, so values set after the first read are never
		// merged with the obsolete list.
		set => quickLinkElements = value;
	}

	/// <summary>
	/// Gets or inits the OBSOLETE list of quick link elements.
	/// </summary>
	[Obsolete("Replaced by QuickLinkElements")]
	public ImmutableArray<QuickLinkElement> QuickLinksElements { get; set; } =
		ImmutableCollectionsMarshal.AsImmutableArray(Array.Empty<QuickLinkElement>());

	/// <summary>
	/// Gets or inits the short titles in different languages.
	/// </summary>
	public ImmutableDictionary<int, string> ShortTitles { get; init; } = ImmutableDictionary<int, string>.Empty;

	/// <summary>
	/// Gets or inits the titles in different languages.
	/// </summary>
	public ImmutableDictionary<int, string> Titles { get; init; } = ImmutableDictionary<int, string>.Empty;

	/// <summary>
	/// Works around the problem that old gadgets use QuickLinksElements but new ones use QuickLinkElements.
	/// The migration storage service sets the newer one when migrating an existing gadget, so without this hack
	/// no quicklink elements are shown when migrating.
	/// </summary>
	private ImmutableArray<QuickLinkElement> GetQuickLinkElements()
	{
		// The copy from the obsolete property runs only on the first read, so it sees the state
		// after both properties have been set.
		if (isInitialLoad)
		{
			isInitialLoad = false;
			// A default array counts as empty here, so a missing new value also falls back to the
			// obsolete list.
			if (quickLinkElements.IsDefaultOrEmpty)
			{
				// If both lists are empty, this copies an empty array, and later reads return it
				// unchanged.
				quickLinkElements = QuickLinksElements;
#pragma warning disable CS0618
				// Clearing the obsolete list stops the same elements from being kept under both
				// property names.
				QuickLinksElements = ImmutableCollectionsMarshal.AsImmutableArray(Array.Empty<QuickLinkElement>());
#pragma warning restore CS0618
			}
		}

		return quickLinkElements;
	}
}
