/*
 * Mutable holder of company and tenant identifiers that HeaderVerifiedHandler reads as fallback
 * header values.
 */
namespace Evvitor.App.Navigator.UI.Authentication;

public class TenantAccessor : ITenantAccessor
{
    public string CompanyId { get; set; }
    public string TenantId { get; set; }
}
