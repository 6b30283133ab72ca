namespace Ranorex.Mvvm.Converters
{
    /// <summary>Reverse conversion function used by <see cref="FuncMultiConverter"/>.</summary>
    public delegate object[] FuncMultiConvertBackDelegate(object value, object parameter);
}
