/*
 * Bundles the company, storage and user objects into one positional record with value equality.
 */
using Evvitor.App.Navigator.Models.DataTransferObjects;

namespace Evvitor.App.Navigator.UI.Features.GlobalFeature.Models;

public record ApplicationContext(CompanyDto Company, StorageDto Storage, UserDto User);
