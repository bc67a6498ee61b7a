namespace Evvitor.App.Navigator.Models.DataTransferObjects.SubscriptionService
{
    /// <summary>
    /// Ein Autor.
    /// </summary>
    /// <param name="Name">Der Name des Autors.</param>
    public record AuthorDto
    {
        /// <summary>
        /// Der Name des Autors.
        /// </summary>
        public string Name { get; init; } = string.Empty;
    }
}
