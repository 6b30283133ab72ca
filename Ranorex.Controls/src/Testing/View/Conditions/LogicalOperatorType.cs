namespace Ranorex.Controls.Testing.View.Conditions
{
    /// <summary>
    /// What the left side of a condition reads: a data source column or a global parameter.
    /// </summary>
    internal enum LogicalOperatorType
    {
        DataSource,
        Parameter
    }
}
