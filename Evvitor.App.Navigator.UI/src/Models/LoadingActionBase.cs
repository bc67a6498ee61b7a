namespace Evvitor.App.Navigator.UI.Models;

//Lowest common denominator for things that we need for actions that enhance pages
public record LoadingActionBase(bool IsLoading);
