/*
 * Holds the string identifiers of feature flags and lets enum members be tied to those flags, so a
 * caller can ask which enum values stay enabled. GetActivatedValues walks every value of the enum
 * and reads each member's FeatureFlagAttribute through TryGetFeatureFlagId. It then asks the
 * IFeatureService whether that member's flag is activated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evvitor.App.Navigator.UI.Services;

namespace Evvitor.App.Navigator.UI.Shared;

/// <summary>
/// Placed on enum members. AttributeUsage allows only one per field, and the SingleOrDefault lookup
/// below depends on that.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class FeatureFlagAttribute(string featureFlagId) : Attribute
{
    /// <summary>
    /// Defaults to true when the attribute does not set it; false hides the value unless its flag
    /// is activated.
    /// </summary>
    public bool DefaultState { get; set; } = true;

    public string FeatureFlagId { get; } = featureFlagId;
}

/// <summary>
/// The constants are flag identifiers passed to IFeatureService.IsActivated, as MainLayout does
/// with ENABLE_AICHAT.
/// </summary>
public static class FeatureFlags
{
    public const string ACTION_CENTER = "enable-actioncenter";

    public const string DISABLE_ORGANIZATIONAL_UNIT_FILTER = "navigator-disable-organizational-unit-filter";

    public const string DISABLE_REQUEST_TO_RELATED_ELEMENT = "disable-request-to-related-element";

    public const string DISABLE_SHAPES = "disable-shapes";

    public const string ENABLE_ADVANCED_SUBSCRIPTION_SERVICE = "navigator-enableadvancedsubscriptionservice";

    public const string ENABLE_AICHAT = "navigator-enableaichat";

    public const string ENABLE_IXVIVAN_MOCKUP_VIEWS = "enable-ixvivan-mockup-views";

    public const string ENABLE_EON_MOCKUP_VIEWS = "enable-eon-mockup-views";

    public const string ENABLE_INCOMPLETE_JOURNAL_HINT = "navigator-enableincompletejournalhint";

    public const string ENABLE_INSIGHTS = "navigator-enableinsights";

    public const string ENABLE_LEGACY_EMAIL_ID = "enable-legacy-identificationbyemail";

    public const string ENABLE_LIVE_DATA = "enable-live-data";

    public const string ENABLE_MOCKUP_VIEWS = "enable-mockup-views";

    public const string ENABLE_MOCKUP_VIEW_ORCHESTRATION = "enable-mockup-view-orchestration";

    public const string ENABLE_OVERVIEWWIDGETTWOCOMPONENT = "navigator-enableoverviewwidget2component";

    public const string ENABLE_PROCESS_JOURNEY_VIEW = "navigator-process-journey-view";

    public const string ENABLE_REQUEST_MANAGEMENT = "enable-request-management";

    public const string ENABLE_SUBSCRIPTIONSERVICE = "navigator-enablesubscriptionservice";

    public const string FEATURE_DISABLEJOURNAL = "navigator-disablejournal";

    public const string FEATURE_DISABLELOCATIONS = "navigator-disablelocations";

    public const string FEATURE_DISABLEORGUNITS = "navigator-disableorgunits";

    public const string FEATURE_DISABLEROLES = "navigator-disableroles";

    public const string FEATURE_DISABLETAGS = "navigator-disabletags";

    public const string FEATURE_DISABLEVALIDSTATEFILTER = "navigator-disablevalidstatefilter";

    public const string REQUEST_MAIL_FROM_NAVIGATOR = "request_mail_from_navigator";

    /// <summary>
    /// The argument checks throw at call time, but the filter is deferred. The feature service is
    /// queried only when the result is enumerated, and again on each enumeration.
    /// </summary>
    public static IEnumerable<TEnum> GetActivatedValues<TEnum>(this IFeatureService featureService) where TEnum : struct, Enum
    {
        if (!typeof(TEnum).IsEnum)
        {
            throw new InvalidOperationException("The type applied to GetActivatedValues must be an enum type.");
        }

        if (featureService == null)
        {
            throw new ArgumentNullException(nameof(featureService));
        }

        return Enum.GetValues<TEnum>().Where(x =>
        {
            // Values without the attribute are kept. Example: a member marked FeatureFlag("x",
            // DefaultState = false) is kept only while IsActivated("x") returns true.
            if (TryGetFeatureFlagId<TEnum>(x, out var featureFlagId, out var defaultState))
            {
                if (!defaultState || featureService.IsActivated(featureFlagId))
                {
                    return featureService.IsActivated(featureFlagId);
                }
            }

            return true;
        });
    }

    /// <summary>
    /// Finds the enum field by the value's name and reads its FeatureFlagAttribute. When it returns
    /// false, featureFlagId is null and defaultState is true.
    /// </summary>
    internal static bool TryGetFeatureFlagId<TEnum>(Enum value, out string featureFlagId, out bool defaultState) where TEnum : struct, Enum
    {
        featureFlagId = null;
        defaultState = true;

        var valueType = typeof(TEnum);

        var valueName = Enum.GetName(valueType, value);

        var featureFlagAttribute = valueType
                .GetField(valueName).GetCustomAttributes(false)
                .OfType<FeatureFlagAttribute>()
                .SingleOrDefault();

        if (featureFlagAttribute == null)
        {
            return false;
        }

        featureFlagId = featureFlagAttribute.FeatureFlagId;
        defaultState = featureFlagAttribute.DefaultState;

        return true;
    }
}
