/*
 * Immutable message record carrying a company DTO that may be null.
 */
using Evvitor.App.Navigator.Models.DataTransferObjects;

namespace Evvitor.App.Navigator.UI.Features.GlobalFeature.Store.Actions;

public record SetCompanyAction(CompanyDto? Company);
