/*
 * Describes one recordable action as a name, a capability name, argument names and an
 * ActionDescriptor. It is built either by reflecting over a method's attributes, parameters and
 * return type, or from a capability plus an existing descriptor. ToString builds a signature text
 * such as Name(a, b) and caches it. That text drives the string comparison operators,
 * Equals(object) and GetHashCode. Equals(ActionInfo), by contrast, compares references only.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Design;
using System.Reflection;
using System.Text;
using Ranorex;
using Ranorex.Core.Recorder.Touch;

namespace Ranorex.Core.Recorder;

/// <summary />
public sealed class ActionInfo : IEquatable<ActionInfo> {
    /// <summary />
    public static readonly ActionInfo Focus =
        new ActionInfo(typeof(Unknown).GetMethod("Focus"));

    /// <summary />
    public static readonly ActionInfo EnsureVisible =
        new ActionInfo(typeof(Unknown).GetMethod("EnsureVisible"));

    /// <summary />
    public readonly string CapabilityName;

    /// <summary />
    public readonly CaseInsensitiveString Name;

    /// <summary />
    public readonly MethodInfo MethodInfo;

    /// <summary />
    public readonly string[] ArgNames;

    /// <summary />
    public readonly bool IsDefault;

    /// <summary />
    public readonly bool IsTyped;

    /// <summary />
    public readonly ActionDescriptor Descriptor;

    /// <summary>
    /// Signature text that ToString builds on its first call and returns unchanged after that.
    /// </summary>
    private string toStringVal;

    /// <summary />
    private int? hashCode;

    /// <summary />
    public ActionInfo(MethodInfo mi) {
        this.MethodInfo = mi;
        // Only the first attribute is checked. If there is none, or it is not an
        // OriginalDisplayNameAttribute, the method's own name becomes the action name.
        object[] attrs =
            mi.GetCustomAttributes(typeof(OriginalDisplayNameAttribute), false);
        if (attrs.Length == 0 ||
            attrs[0] is not OriginalDisplayNameAttribute displayName) {
            this.Name = (CaseInsensitiveString)mi.Name;
        } else {
            this.Name = (CaseInsensitiveString)displayName.DisplayName;
        }

        // The capability name is the lowercased name of the type the method was reflected from, so
        // a method obtained through typeof(Unknown) gives "unknown".
        this.CapabilityName = mi.ReflectedType.Name.ToLowerInvariant();

        ParameterInfo[] pia = mi.GetParameters();
        this.ArgNames = new string[pia.Length];
        List<ActionDescriptor.Argument> args =
            new List<ActionDescriptor.Argument>(pia.Length);
        // Each parameter adds its name to ArgNames and a descriptor argument with its type and an
        // empty description, in declaration order.
        for (int i = 0; i < this.ArgNames.Length; i++) {
            ParameterInfo pi = pia[i];
            this.ArgNames[i] = pi.Name;
            args.Add(new ActionDescriptor.Argument(pi.Name, pi.ParameterType, ""));
        }

        ActionDescriptor.Argument ret = null;
        // A non-void method gets a result argument named "returns"; for void methods it stays
        // null.
        if (mi.ReturnType != typeof(void)) {
            ret = new ActionDescriptor.Argument("returns", mi.ReturnType, "");
        }

        this.Descriptor =
            new ActionDescriptor(this.Name.ToString(), "", ret, args);

        // Only this constructor sets IsTyped and IsDefault. The descriptor-based constructor
        // leaves both false and MethodInfo null.
        this.IsTyped = true;
        this.IsDefault =
            mi.GetCustomAttributes(typeof(DefaultActionAttribute), false).Length != 0;
    }

    /// <summary />
    public ActionInfo(Capability cap, ActionDescriptor ad) {
        // A null capability leaves CapabilityName null.
        if (cap != null) {
            this.CapabilityName = cap.DisplayName;
        }

        // Name and ArgNames come from the descriptor's display names, so ToString reflects the
        // descriptor rather than any method.
        this.Descriptor = ad;
        this.Name = (CaseInsensitiveString)ad.DisplayName;
        IList<ActionDescriptor.Argument> args = ad.Arguments;
        this.ArgNames = new string[args.Count];
        for (int i = 0; i < this.ArgNames.Length; i++) {
            this.ArgNames[i] = args[i].DisplayName;
        }
    }

#pragma warning disable CA2225 // Operator overloads have named alternates
    /// <summary />
    [SuppressMessage("Microsoft.Design", "CA1046:AvoidEqualityOperatorOverrideOnReferenceTypes", Justification = "See IEquatable<ActionInfo>.Equals- same reason")]
    public static bool operator ==(ActionInfo ai, string s) {
        // An ActionInfo and a string can be the same reference only when both are null, so this
        // returns true just for null == null.
        if (ReferenceEquals(ai, s)) {
            return true;
        }

        if (ai is null) {
            return false;
        }

        // Compares against the cached signature text, ignoring case. For example,
        // "click(location)" matches an action whose ToString is "Click(location)".
        return string.Equals(ai.ToString(), s, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary />
    public static bool operator !=(ActionInfo ai, string s) {
        return !(ai == s);
    }

    /// <summary />
    public override int GetHashCode() {
        // The hash of the signature text is computed on the first call and cached.
        if (this.hashCode == null) {
            this.hashCode = ToString().GetHashCode();
        }

        return this.hashCode.Value;
    }

    /// <summary />
    public override bool Equals(object obj) {
        if (obj == null) {
            return false;
        }

        // Any object is compared through its ToString text, so a string or another ActionInfo with
        // the same signature counts as equal.
        return this == obj.ToString();
    }

    /// <summary />
    [SuppressMessage("Microsoft.Design", "CA1061:DoNotHideBaseClassMethods", Justification = "Using hashcode and details about type compare.")]
    public bool Equals(ActionInfo other) {
        // The typed overload uses reference identity, unlike the string-based Equals(object).
        return ReferenceEquals(this, other);
    }

    /// <summary />
    public override string ToString() {
        // For example, Name "Click" with ArgNames ["location", "duration"] gives "Click(location,
        // duration)", and no arguments gives "Click()".
        if (this.toStringVal == null) {
            StringBuilder buf = new StringBuilder();
            buf.Append(this.Name.ToString());
            buf.Append("(");
            if (this.ArgNames.Length > 0) {
                foreach (string an in this.ArgNames) {
                    buf.Append(an);
                    buf.Append(", ");
                }

                // Drops the trailing ", " left after the last argument.
                buf.Length = Math.Max(buf.Length - 2, 0);
            }

            buf.Append(")");
            this.toStringVal = buf.ToString();
        }

        return this.toStringVal;
    }
}
