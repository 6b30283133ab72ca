namespace Infralution.Licensing {
    /// <summary>
    /// How to encode binary data as text
    /// </summary>
    internal enum TextEncoding {
        Hex,
        Base32
    }
}
