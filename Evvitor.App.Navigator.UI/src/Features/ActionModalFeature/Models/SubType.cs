/*
 * Severity and subtype enums for the action modal. A defaulted value reads as Low and Question,
 * the zero members.
 */
using Evvitor.Service.Search.Models.Search;

namespace Evvitor.App.Navigator.UI.Features.ActionModalFeature.Models;

public enum Severity
{
    Low,
    Medium,
    High,
    Urgent,
}

public enum SubType
{
    Question,
    Change,
    Error,
    Idea,
}
