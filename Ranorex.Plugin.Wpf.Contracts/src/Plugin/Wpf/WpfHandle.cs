namespace Ranorex.Plugin.Wpf
{
  using System;
  using System.Text;

  /// Handle for objects that are being remoted on the target process.
  public struct WpfHandle
  {
    /// <summary>
    /// An all-empty Guid marks a handle that has not been assigned.
    /// </summary>
    public static readonly Guid HandleNotSet = Guid.Empty;
    /// <summary>
    /// Length of the default "D" Guid format, used to size the ToString buffer.
    /// </summary>
    private static readonly int GuidStringLength = Guid.Empty.ToString().Length;

    public WpfHandle(Guid value, WpfElementAuxData aux)
    {
      Value = value;
      Aux = aux;
    }

    /// The actual handle value.
    public Guid Value { get; set; }

    /// Auxilary WPF data from the parent WPF GetMetaPropertyValuesResult. Contains
    /// visibility, sorting and remote flags.
    /// Do NOT call any function on this object parallel calling requests
    /// that use this WpfHandle because it will stay exclusively locked
    /// until this returns with the result.
    public WpfElementAuxData Aux { get; set; }

    /// <summary>
    /// Equality and hashing use only Value; Aux is ignored, so handles with different aux data but
    /// the same Guid are equal.
    /// </summary>
    public override bool Equals(object obj) => (obj as WpfHandle?)?.Value == Value;

    public override int GetHashCode() => Value.GetHashCode();

    public override string ToString()
    {
      // Format: WpfHandle{Guid}, example: WpfHandle{e309aa74-24d9-5a6c-b4ff-e0de38dc54aa}
      var str = new StringBuilder("WpfHandle{".Length + GuidStringLength + "}".Length);
      str.Append("WpfHandle{");
      str.Append(Value);
      str.Append("}");
      return str.ToString();
    }
  }
}
