/*
 * Pairs a User participant with the name of the relation.
 */
namespace Evvitor.App.Navigator.Models;

public class ParticipantRelation
{
    public User Participant { get; set; }
    public string RelationName { get; set; }
}
