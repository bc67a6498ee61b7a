namespace Evvitor.App.Navigator.Models.DataTransferObjects.SubscriptionService
{
    /// <summary>
    /// Der Anhang einer Neuigkeit.
    /// </summary>
    /// <param name="MimeType">Der MIME-Typ des Anhangs.</param>
    /// <param name="Name">Der Name der Datei.</param>
    /// <param name="Url">Die Download-URL.</param>
    public record AttachmentDto
    {
        /// <summary>
        /// True, wenn der Anhang aus einem Aggregat stammt, und andernfalls False.
        /// </summary>
        public bool IsAggregated { get; init; } = false;

        /// <summary>
        /// Der MIME-Typ des Anhangs.
        /// </summary>
        public string? MimeType { get; init; }

        /// <summary>
        /// Der Name der Datei.
        /// </summary>
        public string? Name { get; init; }

        /// <summary>
        /// Die Eigenschaft (Attribut) der Anlage.
        /// </summary>
        public string? Property { get; init; }

        /// <summary>
        /// Der Titel der Datei.
        /// </summary>
        public string? Title { get; init; }

        /// <summary>
        /// Die Download-URL.
        /// </summary>
        public string? Url { get; init; }
    }
}
