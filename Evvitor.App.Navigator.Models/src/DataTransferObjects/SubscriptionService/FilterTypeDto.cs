namespace Evvitor.App.Navigator.Models.DataTransferObjects.SubscriptionService
{
    using System;

    /// <summary>
    /// Der Datenfilter.
    /// </summary>
    /// <param name="Id">Die ID.</param>
    /// <param name="Name">Der Name.</param>
    /// <param name="Type">Der Typ.</param>
    /// <param name="TypeName">Der Typname.</param>
    public record FilterTypeDto
    {
        /// <summary>
        /// Die ID.
        /// </summary>
        public string? Id { get; init; }

        /// <summary>
        /// Der Name.
        /// </summary>
        public string? Name { get; init; }

        /// <summary>
        /// Der Typ.
        /// </summary>
        public string? Type { get; init; }

        /// <summary>
        /// Der Typname.
        /// </summary>
        public string? TypeName { get; init; }
    }
}
