namespace Evvitor.App.Navigator.UI.Extensions
{
    using System;
    using System.Collections.Immutable;
    using System.Linq;

    using Evvitor.App.Navigator.Models;
    using Evvitor.App.Navigator.Models.DataTransferObjects.SubscriptionService;
    using Evvitor.Base.Components.Lists;

    using Attachment = Evvitor.App.Navigator.Models.Attachment;

    /// <summary>
    /// Extensions to convert attachments.
    /// </summary>
    public static class AttachmentExtensions
    {
        /// <summary>
        /// Converts attachment dtos to attachments for fe purposes.
        /// </summary>
        /// <param name="attachments">The attachments to convert.</param>
        /// <returns>The converted immutable list.</returns>
        public static ImmutableList<Evvitor.Base.Components.Lists.Attachment> ListAttachments(
            this ImmutableList<AttachmentDto> attachments)
        {
            // Each call creates a fresh random Id, so converting the same attachments twice gives
            // items with different Ids; nothing keyed on Id survives a reconversion.
            return attachments.Select(s => new Evvitor.Base.Components.Lists.Attachment()
            {
                Id = Guid.NewGuid().ToString(),
                Url = s.Url,
                MimeType = s.MimeType,
                Name = s.Name,
                Property = s.Property,
                Title = s.Title,
                IsAggregated = s.IsAggregated
            }).ToImmutableList();
        }

        /// <summary>
        /// Converts attachment dtos to attachments for fe purposes.
        /// </summary>
        /// <param name="attachments">The attachments to convert.</param>
        /// <returns>The converted immutable list.</returns>
        public static ImmutableList<Evvitor.Base.Components.Lists.Attachment> ListAttachments(
            this IOrderedEnumerable<Link> attachments)
        {
            // The incoming order is kept as given, because Select and ToImmutableList preserve
            // sequence order.
            return attachments.Select(s => new Evvitor.Base.Components.Lists.Attachment()
            {
                Id = Guid.NewGuid().ToString(),
                Url = s.Url,
                MimeType = s.MimeType,
                Name = s.Name,
                Property = s.Property,
                Title = s.Title,
                IsAggregated = s.IsAggregated
            }).ToImmutableList();
        }

        /// <summary>
        /// Separately converts attachments of the any number.
        /// </summary>
        /// <param name="attachments">The list of attachments to convert.</param>
        /// <returns>The converted immutable list.</returns>
        public static ImmutableList<Evvitor.Base.Components.Lists.Attachment> ListAttachments(
            this ImmutableList<Link>? attachments)
        {
            // A null list is treated as empty, so callers get an empty result instead of an
            // exception; the other overloads have no such guard.
            attachments ??= ImmutableList.Create<Link>();
            return attachments.Select(s => new Evvitor.Base.Components.Lists.Attachment()
            {
                Id = Guid.NewGuid().ToString(),
                Url = s.Url,
                MimeType = s.MimeType,
                Name = s.Name,
                Property = s.Property,
                Title = s.Title,
                IsAggregated = s.IsAggregated
            }).ToImmutableList();
        }

        /// <summary>
        /// Converts any attachment array to attachments for fe purposes.
        /// </summary>
        /// <param name="attachments">The attachments to convert.</param>
        /// <returns>The converted immutable list.</returns>
        public static ImmutableList<Evvitor.Base.Components.Lists.Attachment> ListAttachments(
            this Attachment[] attachments)
        {
            // As in the other overloads, the Id is a new Guid per item and is not derived from the
            // source attachment.
            return attachments.Select(s => new Evvitor.Base.Components.Lists.Attachment()
            {
                Id = Guid.NewGuid().ToString(),
                Url = s.Url,
                MimeType = s.MimeType,
                Name = s.Name,
                Property = s.Property,
                Title = s.Title,
                IsAggregated = s.IsAggregated
            }).ToImmutableList();
        }
    }
}
