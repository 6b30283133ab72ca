using System;
using Newtonsoft.Json;

namespace Ranorex.Common.Types
{
  /// <summary>
  /// Represents a port number (1..65535).
  /// </summary>
  [System.Diagnostics.DebuggerDisplay("Port {value}")]
  [JsonConverter(typeof(PortJsonConv))]
  public sealed class Port : IConstrainedValue<Port>, IEquatable<Port>, IComparable<Port>
  {
    /// <summary>
    /// Smallest value of a valid port.
    /// </summary>
    public const int MinPortValue = 1;

    /// <summary>
    /// Largest value of a valid port.
    /// </summary>
    public const int MaxPortValue = 65535;

    /// <summary>
    /// Smallest port that can be represented by this class.
    /// </summary>
    public static readonly Port MinPort = new Port(MinPortValue);

    /// <summary>
    /// Largest port that can be represented by this class.
    /// </summary>
    public static readonly Port MaxPort = new Port(MaxPortValue);

    /// <summary>
    /// Initialize port object with a given integer representing the port.
    /// </summary>
    /// <param name="port">port value</param>
    public Port(int port)
    {
      // Both bounds are inclusive. 0, negative values and anything above 65535 are rejected.
      if (port < MinPortValue || port > MaxPortValue)
        throw new ArgumentException(String.Format(Localization.InvalidPortValue3A, port, MinPort.Value, MaxPort.Value));

      Value = port;
    }

    /// <summary>
    /// Gets the numeric representation of this port.
    /// </summary>
    public int Value { get; }

    /// <summary>
    /// Constructs a Port from an int.
    /// </summary>
    /// <param name="port">The int to convert.</param>
    public static explicit operator Port(int port)
    {
      return new Port(port);
    }

    /// <summary>
    /// Converts a Port to an int.
    /// </summary>
    /// <param name="port">The Port to convert.</param>
    public static explicit operator int (Port port)
    {
      return port.Value;
    }

    /// <summary>
    /// Returns whether the ports are equal.
    /// </summary>
    /// <param name="x">The port to compare.</param>
    /// <param name="y">The port to compare.</param>
    public static bool operator ==(Port x, Port y)
    {
      if (ReferenceEquals(x, y))
        return true;
      if (x is null || y is null)
        return false;
      return x.Value == y.Value;
    }

    /// <summary>
    /// This operator returns whether the ports are different.
    /// </summary>
    /// <param name="x">The port to compare.</param>
    /// <param name="y">The port to compare.</param>
    public static bool operator !=(Port x, Port y)
    {
      return !(x == y);
    }

    /// <summary>
    /// Returns whether the first port is less than the second.
    /// </summary>
    /// <param name="x">The port to compare.</param>
    /// <param name="y">The port to compare.</param>
    public static bool operator <(Port x, Port y)
    {
      if (x == y || y is null)
        return false;
      return x is null || x.CompareTo(y) < 0;
    }

    /// <summary>
    /// Returns whether the first port is greater than the second.
    /// </summary>
    /// <param name="x">The port to compare.</param>
    /// <param name="y">The port to compare.</param>
    public static bool operator >(Port x, Port y)
    {
      if ( x == y || x is null )
        return false;
      return y is null || x.CompareTo(y) > 0;
    }

    /// <summary>
    /// Returns an integer that indicates whether this instance precedes,
    /// follows, or appears in the same position in the sort order as
    /// the specified object.
    /// </summary>
    /// <param name="other">The object to compare with
    /// this instance.</param>
    public int CompareTo(Port other)
    {
      // Compares numerically, so port 80 sorts before port 443.
      return other is null ? 1 : Value.CompareTo(other.Value);
    }

    /// <inheritdoc/>
    public bool Equals(Port other)
    {
      return this == other;
    }

    ///<inheritdoc/>
    public override bool Equals(object obj)
    {
      return ReferenceEquals(this, obj) || (obj is Port port && this == port);
    }

    /// <inheritdoc/>
    public override int GetHashCode()
    {
      // The port number is its own hash, so equal ports hash alike.
      return Value;
    }

    /// <inheritdoc/>
    public override string ToString()
    {
      // Gives "Port 8080", not a bare number, so this text cannot be parsed back. The int cast and
      // JSON carry the plain value.
      return "Port " + Value;
    }

    /// <summary>
    /// JSON conversion allowing to read/write <see cref="Port"/>s from/to JSON.
    /// </summary>
    private sealed class PortJsonConv : JsonTypeConverter<Port, long>
    {
      /// <summary>
      /// Written as a JSON number, not as the ToString text.
      /// </summary>
      protected override long ToJson(Port obj)
      {
        return obj.Value;
      }

      protected override Port ToObj(long json)
      {
        // The constructor enforces the port range on values read from JSON.
        return new Port((int)json);
      }
    }
  }
}
