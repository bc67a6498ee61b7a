/*
 * A version of a navigation element, with its name, state, validity start, version label and id.
 */
using System;

namespace Evvitor.App.Navigator.Models.Search
{
    public class EvvitorVersion : INavigationElement
    {
        public string Name { get; set; }
        public string State { get; set; }
        public string StateName { get; set; }
        public string Url { get; set; }
        public DateTime ValidFrom { get; set; }
        public string Version { get; set; }
        public Guid VersionId { get; set; }
        /// <summary>
        /// ElementId is computed from VersionId on each read, so it follows any later change to
        /// VersionId.
        /// </summary>
        public Guid ElementId => VersionId;
    }
}
