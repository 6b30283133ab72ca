/*
 * Declares query-designer enumerations for source object kinds, aggregate functions, GROUP BY
 * extensions and sort directions, each numbered explicitly from zero.
 */
namespace QueryDesigner
{
    internal enum TableType
    {
        Table = 0,
        View = 1,
        Procedure = 2,
    }

    public enum Aggregate
    {
        GroupBy = 0,
        Sum = 1,
        Avg = 2,
        Min = 3,
        Max = 4,
        Count = 5,
        /// <summary>
        /// Each distinct aggregate's value is its plain counterpart's plus five, so Sum 1 pairs
        /// with SumDistinct 6.
        /// </summary>
        SumDistinct = 6,
        AvgDistinct = 7,
        MinDistinct = 8,
        MaxDistinct = 9,
        CountDistinct = 10,
        StDev = 11,
        StDevP = 12,
        Var = 13,
        VarP = 14
    }

    public enum GroupByExtension
    {
        None = 0,
        Cube = 1,
        Rollup = 2,
        All = 3
    }

    public enum Sort
    {
        NoSort = 0,
        Ascending = 1,
        Descending = 2
    }
}
