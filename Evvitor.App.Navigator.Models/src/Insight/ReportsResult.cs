/*
 * The Power BI reports for one company and tenant, each with its ids, filter, position and size.
 */
using System.Collections.Generic;

namespace Evvitor.App.Navigator.Models.Insight
{
    public class ReportsResult
    {
        public string CompanyId { get; set; }
        /// <summary>
        /// Reports has no setter and starts empty, so callers add entries to this list instead of
        /// replacing it.
        /// </summary>
        public List<Report> Reports { get; } = new();
        public string EvvitorTenantId { get; set; }

        /// <summary>
        /// Height, Width and the two position values are plain ints and default to 0 when not set.
        /// </summary>
        public class Report
        {
            public string AzureTenantId { get; set; }
            public string ClientId { get; set; }
            public string Filter { get; set; }
            public int Height { get; set; }
            public int HorizontalPosition { get; set; }
            public string PowerBiReportId { get; set; }
            public string PowerBiWorkspaceId { get; set; }
            public int VerticalPosition { get; set; }
            public int Width { get; set; }
        }
    }
}
