/*
 * Models localized culture data for a tenant and the search that loads it. The culture record
 * holds names, descriptions and HTML descriptions keyed by LCID. Each getter, by LCID or by
 * CultureInfo, resolves through one private lookup that falls back to the default LCID given at
 * construction. The options record presets a viewer-mode query for current-version culture facet
 * entries, and the facet result record carries one facet bucket's value, range and count.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Collections.ObjectModel;

namespace Evvitor.Service.Search.Models.Search
{
    public record EvvitorCulture
    {
        public EvvitorCulture(string tenant, int lcid, ReadOnlyDictionary<int, string> names, ReadOnlyDictionary<int, string> descriptions, ReadOnlyDictionary<int, string> htmlDescriptions,
            bool isDefaultCulture, int defaultLcid, bool? isMandatory = null)
        {
            Tenant = tenant;
            Lcid = lcid;
            // CultureInfo.GetCultureInfo throws for an LCID the platform does not know, so
            // construction fails on such input rather than at a later lookup.
            Culture = CultureInfo.GetCultureInfo(lcid);
            Names = names;
            Descriptions = descriptions;
            HtmlDescriptions = htmlDescriptions;
            IsDefaultCulture = isDefaultCulture;
            _defaultLcid = defaultLcid;
            IsMandatory = isMandatory;
        }

        /// <summary>
        /// This field has no property, so it can only be set through the constructor, though a
        /// `with` copy keeps it.
        /// </summary>
        private readonly int _defaultLcid;

        public CultureInfo Culture { get; init; }

        public ReadOnlyDictionary<int, string> Descriptions { get; init; }

        public ReadOnlyDictionary<int, string> HtmlDescriptions { get; init; }

        public bool IsDefaultCulture { get; init; }

        public bool? IsMandatory { get; init; }

        public int Lcid { get; init; }

        public ReadOnlyDictionary<int, string> Names { get; init; }

        public string Tenant { get; init; }

        public string GetDescription(int lcid) => GetValue(Descriptions, lcid);

        public string GetDescription(CultureInfo cultureInfo) => GetDescription(cultureInfo.LCID);

        public string GetHtmlDescription(int lcid) => GetValue(HtmlDescriptions, lcid);

        public string GetHtmlDescription(CultureInfo cultureInfo) => GetHtmlDescription(cultureInfo.LCID);

        public string GetName(int lcid) => GetValue(Names, lcid);

        public string GetName(CultureInfo cultureInfo) => GetName(cultureInfo.LCID);

        private string GetValue(ReadOnlyDictionary<int, string> values, int lcid)
        {
            // Example: lcid 1036 absent and _defaultLcid 1033 present returns the 1033 entry. If
            // both are absent, the result is empty, never null from a miss.
            if(!values.TryGetValue(lcid, out var returnValue) && !values.TryGetValue(_defaultLcid, out returnValue))
            {
                return string.Empty;
            }

            return returnValue;
        }
    }

    public record EvvitorCulturesSearchOptions : EvvitorSearchOptions
    {
        public EvvitorCulturesSearchOptions(string companyId, string tenant)
        {
            CompanyId = companyId;
            Tenant = tenant;

            // The "*" text matches every document, and the filter narrows results to entries whose
            // Facet is 'cultures'.
            SearchText = "*";
            Size = 1000;
            Filter = "Facet eq 'cultures'";
            IsCurrentVersion = true;
            Mode = ViewMode.Viewer;
        }
    }

    public record EvvitorSearchFacetResult
    {
        public EvvitorSearchFacetResult()
        {
            // The constructor starts this empty, so callers can add entries without a null check
            // unless an initializer replaces it.
            AdditionalProperties = new Dictionary<string, object>();
        }

        public Dictionary<string, object> AdditionalProperties { get; init; }

        public long? Count { get; init; }

        public EvvitorSearchFacetType FacetType { get; init; }

        public object From { get; init; }

        public object To { get; init; }

        public object Value { get; init; }
    }
}
