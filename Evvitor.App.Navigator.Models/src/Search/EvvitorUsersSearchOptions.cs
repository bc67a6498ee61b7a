/*
 * Builds search options restricted to user entries. TryCreate checks its input and creates a paged
 * query for typed text, while CreateBase builds an unchecked options object with empty search
 * text.
 */
namespace Evvitor.App.Navigator.Models.Search
{
    public record EvvitorUsersSearchOptions : EvvitorSearchOptionsBase
    {
        /// <summary>
        /// The constructor is private, so instances come only from CreateBase or TryCreate. It
        /// fixes the filter to the users facet, orders by Name and disables content, description,
        /// people, language and version searching.
        /// </summary>
        private EvvitorUsersSearchOptions(string companyId, string tenantId, int lcid, string searchText, int pageSize)
        {
            AllLanguages = false;
            AllVersions = false;
            CompanyId = companyId;
            Tenant = tenantId;
            CustomFilter = "Facet eq 'users'";
            SearchOnlyForVersionableElements = false;
            Lcid = lcid;
            OrderBy = "Name";
            SearchForPeoples = false;
            SearchInContent = false;
            SearchInDescriptions = false;
            // Trailing asterisks are trimmed and exactly one is added, so "anna**" becomes "anna*"
            // and an empty string becomes "*". A null searchText would throw here.
            SearchText = searchText.TrimEnd('*') + "*";
            Size = pageSize;
        }

        /// <summary>
        /// Does no validation: a null or empty company or tenant id passes through unchanged, and
        /// the caller chooses the page size.
        /// </summary>
        public static EvvitorUsersSearchOptions CreateBase(string companyId, string tenantId, int lcid, int pageSize)
        {
            return new EvvitorUsersSearchOptions(companyId, tenantId, lcid, string.Empty, pageSize);
        }

        public static bool TryCreate(
            string companyId,
            string tenantId,
            int lcid,
            string searchText,
            out EvvitorUsersSearchOptions options)
        {
            // options is set to null first, so every false return leaves it null.
            options = null;

            if (string.IsNullOrEmpty(companyId))
            {
                return false;
            }

            if (string.IsNullOrEmpty(tenantId))
            {
                return false;
            }

            // Rejecting null and empty text here keeps the TrimEnd call in the constructor from
            // receiving null.
            if (string.IsNullOrEmpty(searchText))
            {
                return false;
            }

            // TryCreate always uses a page size of 10.
            options = new EvvitorUsersSearchOptions(
                companyId,
                tenantId,
                lcid,
                searchText,
                10);
            return true;
        }
    }
}
