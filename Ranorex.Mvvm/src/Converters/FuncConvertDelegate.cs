namespace Ranorex.Mvvm.Converters
{
    /// <summary>Conversion function used by <see cref="FuncConverter"/>.</summary>
    public delegate object FuncConvertDelegate(object value, object parameter);
}
