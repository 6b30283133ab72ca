namespace Ranorex.Mvvm.Converters
{
    /// <summary>Conversion function used by <see cref="FuncMultiConverter"/>.</summary>
    public delegate object FuncMultiConvertDelegate(object[] values, object parameter);
}
