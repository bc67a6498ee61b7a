namespace Evvitor.App.Navigator.Models.Search;

public enum ComparisonOperator
{
    /// <summary>
    /// No explicit values, so reordering changes the numbers behind each member.
    /// </summary>
    Eq,
    Ne,
    Gt,
    Lt,
    Ge,
    Le
}

public enum LogicalOperator
{
    And,
    Or,
    Not,
    /// <summary>
    /// No operator: used where no filter precedes the appended one.
    /// </summary>
    None
}
