/*
 * Holds the parameters of one search request: paging, language, version and field switches, a
 * facet list chosen by derived types, a filter expression and a select list. Most properties
 * simply wrap fields whose defaults are set at declaration. Filter and Facets are computed each
 * time they are read, so changing SearchOnlyForVersionableElements, CustomFilter or EnableFacets
 * takes effect at once. WithSelectFrom fills Select from a static cache shared by all instances
 * and returns the same object, so calls can be chained.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json.Serialization;

namespace Evvitor.App.Navigator.Models.Search
{
    public record EvvitorSearchOptionsBase
    {
        #region Fields

        /// <summary>
        /// Caches select strings by element type full name for the life of the process, across
        /// every options instance. It is concurrent so WithSelectFrom can run on several threads.
        /// </summary>
        private static ConcurrentDictionary<string, string> _selects = new ConcurrentDictionary<string, string>();
        private bool _allLanguages = false;
        /// <summary>
        /// AllVersions defaults to true here, while the consolidated-types options set it to false
        /// in their constructor.
        /// </summary>
        private bool _allVersions = true;
        private string _companyId;
        private string _customFilter;
        private int _lcid = 1031;
        private ViewMode _mode = default!;
        /// <summary>
        /// Backs IsCurrentVersion, not OnlyCurrentVersions. It is nullable and starts as true.
        /// </summary>
        private bool? _onlyCurrentVersions = true;
        private string _orderBy;
        private bool _searchForPeoples = true;
        private bool _searchInContent = true;
        private bool _searchInDescriptions = true;
        private EvvitorSearchMode _searchMode = EvvitorSearchMode.All;
        private bool _searchOnlyForVersionableElements = true;
        private string _searchText = "*";
        private string _select;
        private string _searchFields;
        private string _sessionId;
        private int _size = 25;
        private int _skip = default!;
        private string _tenant;

        #endregion

        #region Constructors

        protected internal EvvitorSearchOptionsBase()
        {
        }

        #endregion

        public bool AllLanguages
        {
            get { return _allLanguages; }
            set { _allLanguages = value; }
        }

        public bool AllVersions
        {
            get { return _allVersions; }
            set { _allVersions = value; }
        }

        public string CompanyId
        {
            get { return _companyId; }
            set { _companyId = value; }
        }

        public string CustomFilter
        {
            get { return _customFilter; }
            set { _customFilter = value; }
        }

        /// <summary>
        /// The base requests no facets. Derived types override this with a semicolon-separated list
        /// of "name,count:N" entries.
        /// </summary>
        public virtual string Facets => null;

        public string Filter
        {
            get
            {
                var filterQueries = new List<string>();

                // When the flag is set, adds a clause that drops documents whose VersionId equals
                // the all-zero GUID literal.
                var onlyForVersionableElementsQuery = this.SearchOnlyForVersionableElements ? "(VersionId ne '00000000-0000-0000-0000-000000000000')" : null;

                if (onlyForVersionableElementsQuery != null)
                {
                    filterQueries.Add(onlyForVersionableElementsQuery);
                }

                // A null, empty or whitespace-only custom filter adds nothing. Otherwise the
                // filter is wrapped in parentheses, so an "or" inside it cannot bind across the
                // joining "and".
                if (!string.IsNullOrWhiteSpace(CustomFilter))
                {
                    filterQueries.Add($"({CustomFilter})");
                }

                // Example: both clauses present gives "(VersionId ne '…') and (<custom>)".
                return filterQueries.Count == 0 ? null : string.Join(" and ", filterQueries);
            }
        }

        public int Lcid
        {
            get { return _lcid; }
            set { _lcid = value; }
        }

        public ViewMode Mode
        {
            get { return _mode; }
            set { _mode = value; }
        }

        /// <summary>
        /// Virtual, so derived options can replace the stored value with their own rule.
        /// </summary>
        public virtual bool? IsCurrentVersion
        {
            get { return _onlyCurrentVersions; }
            set { _onlyCurrentVersions = value; }
        }

        /// <summary>
        /// Always reads false whatever IsCurrentVersion holds; it has neither a setter nor a
        /// backing field.
        /// </summary>
        [Obsolete("Do not change this value.")]
        public bool OnlyCurrentVersions => false;

        public string OrderBy
        {
            get { return _orderBy; }
            set { _orderBy = value; }
        }

        public bool SearchForPeoples
        {
            get { return _searchForPeoples; }
            set { _searchForPeoples = value; }
        }

        public bool SearchInContent
        {
            get { return _searchInContent; }
            set { _searchInContent = value; }
        }

        public bool SearchInDescriptions
        {
            get { return _searchInDescriptions; }
            set { _searchInDescriptions = value; }
        }

        public EvvitorSearchMode SearchMode
        {
            get { return _searchMode; }
            set { _searchMode = value; }
        }

        public virtual bool SearchOnlyForVersionableElements
        {
            get { return _searchOnlyForVersionableElements; }
            set { _searchOnlyForVersionableElements = value; }
        }

        public string SearchText
        {
            get { return _searchText; }
            set { _searchText = value; }
        }

        public string Select
        {
            get { return _select; }
            set { _select = value; }
        }

        public string SearchFields
        {
            get { return _searchFields; }
            set { _searchFields = value; }
        }

        public string SessionId
        {
            get { return _sessionId; }
            set { _sessionId = value; }
        }

        public int Size
        {
            get { return _size; }
            set { _size = value; }
        }

        public int Skip
        {
            get { return _skip; }
            set { _skip = value; }
        }

        public string Tenant
        {
            get { return _tenant; }
            set { _tenant = value; }
        }

        /// <summary>
        /// Sets Select to the serialized property names of TElement. The list is built once per
        /// type by reflection and then taken from _selects. This changes the current instance
        /// rather than a record copy.
        /// </summary>
        public EvvitorSearchOptionsBase WithSelectFrom<TElement>()
        {
            this.Select = _selects.GetOrAdd(typeof(TElement).FullName, _ =>
            {
                var select = new StringBuilder();
                foreach (PropertyInfo property in typeof(TElement).GetProperties(BindingFlags.Public | BindingFlags.Instance))
                {
                    // Leaves out properties that carry JsonIgnore from either System.Text.Json or
                    // Newtonsoft.Json.
                    if (property.GetCustomAttribute<System.Text.Json.Serialization.JsonIgnoreAttribute>(inherit: true) is null && property.GetCustomAttribute<Newtonsoft.Json.JsonIgnoreAttribute>(inherit: true) is null)
                    {
                        // This reads the System.Text.Json JsonPropertyNameAttribute despite the
                        // variable name. Its name takes precedence over a Newtonsoft JsonProperty
                        // on the same property.
                        var newtonsoftAttribute = property.GetCustomAttribute<JsonPropertyNameAttribute>(inherit: true);
                        if (newtonsoftAttribute != null)
                        {
                            select.AppendFormat(";{0}", newtonsoftAttribute.Name);
                            continue;
                        }

                        var jsonNetAttribute = property.GetCustomAttribute<Newtonsoft.Json.JsonPropertyAttribute>(inherit: true);
                        if (jsonNetAttribute != null)
                        {
                            // A Newtonsoft JsonProperty without a PropertyName falls back to the
                            // property name.
                            select.AppendFormat(";{0}", jsonNetAttribute.PropertyName ?? property.Name);
                            continue;
                        }

                        select.AppendFormat(";{0}", property.Name);
                    }
                }
                // Each entry was written with a leading ';', so trimming leaves "Id;title" for a
                // type with an Id property and a Title property named "title". A type with no
                // eligible properties yields an empty string.
                return select.ToString().TrimStart(';');
            });
            return this;
        }
    }
}
