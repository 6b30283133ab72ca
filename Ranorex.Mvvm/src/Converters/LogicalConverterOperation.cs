/*
 * Whether a logical converter combines its inputs with AND or OR.
 */
namespace Ranorex.Mvvm.Converters
{
    public enum LogicalConverterOperation
    {
        And,
        Or
    }
}
