/*
 * Holds a type name Value for one Id and Lcid.
 */
namespace Evvitor.App.Navigator.Models;

public class LocalizedTypeName {

	public string Id { get; set; }
	public int Lcid { get; set; }
	public string Value { get; set; }
}
