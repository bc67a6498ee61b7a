/*
 * Holds the current company and tenant identifiers as two settable strings that callers can share.
 */
namespace Evvitor.App.Navigator.UI.Authentication;

public interface ITenantAccessor
{
    string CompanyId { get; set; }
    string TenantId { get; set; }
}
