/*
 * Holds how many filters of each kind are active in an evaluation view, so their total can be
 * shown or all reset together.
 */
namespace Evvitor.App.Navigator.Models
{
    public record EvaluationFiltersCount
    {
        #region Props

        public int AssignedAuthorsCount { get; set; }
        public int AssignedResponsiblesCount { get; set; }
        public int MonthFiltersCount { get; set; }
        public int StateFiltersCount { get; set; }
        public int TextFilterCount { get; set; }
        public int TypeFiltersCount { get; set; }
        #endregion

        /// <summary>
        /// Resets every category, after which GetCount returns 0.
        /// </summary>
        public void ClearFilters()
        {
            AssignedAuthorsCount = 0;
            AssignedResponsiblesCount = 0;
            MonthFiltersCount = 0;
            StateFiltersCount = 0;
            TextFilterCount = 0;
            TypeFiltersCount = 0;
        }

        /// <summary>
        /// Sums all six categories; for example, two assigned authors, one month and one text
        /// filter give 4.
        /// </summary>
        public int GetCount()
        {
            return AssignedAuthorsCount + AssignedResponsiblesCount + MonthFiltersCount + StateFiltersCount +
                   TextFilterCount +
                   TypeFiltersCount;
        }
    }
}
