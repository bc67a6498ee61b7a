/*
 * Init-only record holding a name, plain and HTML descriptions, a tenant and an Lcid.
 */
namespace Evvitor.Service.Search.Models.Documents
{
    using System;
    public record CultureElement
    {
        /// <summary>
        /// Unlike Lcid, this and IsDefaultCulture are nullable, so null marks them unset.
        /// </summary>
        public System.Nullable<int> ConfigCultureLcid { get; init; }
        public string Description { get; init; }
        public string HtmlDescription { get; init; }
        public System.Nullable<bool> IsDefaultCulture { get; init; }
        public int Lcid { get; init; }
        public string Name { get; init; }
        public string Tenant { get; init; }
    }
}
