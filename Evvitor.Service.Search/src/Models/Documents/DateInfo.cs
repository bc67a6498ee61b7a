/*
 * Positional record storing a DateTime with separately supplied Month and Year integers.
 */
namespace Evvitor.Service.Search.Models.Documents
{
    using System;
    public record DateInfo(System.DateTime Value, int Month, int Year);
}
