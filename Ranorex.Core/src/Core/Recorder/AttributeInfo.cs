/*
 * Holds an attribute's name, value type and capability name as readonly data; ToString returns
 * only the name.
 */
using System;
using System.Drawing.Design;

namespace Ranorex.Core.Recorder;

/// <summary />
public class AttributeInfo {
    /// <summary />
    public readonly string CapabilityName;

    /// <summary />
    public readonly CaseInsensitiveString Name;

    /// <summary />
    public readonly Type valueType;

    /// <summary />
    public AttributeInfo(CaseInsensitiveString name, Type valueType, string capName) {
        this.Name = name;
        this.valueType = valueType;
        this.CapabilityName = capName;
    }

    /// <summary />
    public override string ToString() {
        return this.Name.ToString();
    }
}
