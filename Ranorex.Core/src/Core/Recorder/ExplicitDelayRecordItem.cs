/*
 * Delay the user records explicitly. It reuses DelayRecordItem's duration handling and XML,
 * renames the XML node, offers Duration as its only bindable target, and validates a binding of
 * that target as a Duration.
 */
using System.Collections.Generic;
using Ranorex.Core.Validation;
using Ranorex.Libs.Xml;

namespace Ranorex.Core.Recorder;

/// <summary>
/// Class representing a delay item that is explicitly recorded by the user.
/// </summary>
public class ExplicitDelayRecordItem : DelayRecordItem {
    /// <summary />
    public const string DurationTarget = "Duration";

    /// <summary />
    public ExplicitDelayRecordItem(Duration duration, string comment, RecordTable owner)
        : base(duration, comment, owner) { }

    internal ExplicitDelayRecordItem(XmlNode node, RecordTable owner)
        : base(node, owner) { }

    /// <summary />
    protected ExplicitDelayRecordItem(ExplicitDelayRecordItem explicitDelayRecordItem)
        : base(explicitDelayRecordItem) { }

    /// <summary />
    [System.ComponentModel.Browsable(false)]
    public override string DisplayName {
        get {
            return "Delay";
        }
    }

    /// <summary />
    public override XmlNode CreateXmlNode(XmlNode parent, bool withBlobs) {
        XmlNode node = base.CreateXmlNode(parent, withBlobs);
        // Overwrites the "delayitem" name set by the base class so the two delay kinds can be told
        // apart in XML.
        node.Name = "explicitdelayitem";
        return node;
    }

    /// <summary />
    public override void GetBindableTargetNames(IList<string> targets) {
        // Duration is the only target, so only the delay length can be bound to a variable.
        targets.Add(DurationTarget);
    }

    /// <summary />
    public override RecordItem Clone() {
        return new ExplicitDelayRecordItem(this);
    }

    /// <summary />
    public override string GetDefaultMessage() {
        // With no binding this yields "Waiting for " plus the duration text. When bound to
        // variable Wait, it yields "Waiting for time from variable $Wait.".
        return GetCommentPrefixLine() + "Waiting for " + StringTools.MakeConstantOrVarExpr(this, DurationTarget, "time from variable ${0}", Duration.ToString()) + ".";
    }

    /// <summary />
    public override IValidationResult Validate() {
        // Validation covers only the Duration binding.
        ValidationResult result = new ValidationResult();
        ValidateBoundValue<Duration>(result, DurationTarget);
        return result;
    }

    internal override Libs.LongHash AppendChangeStateHash(Libs.LongHash hash) {
        // Adds a type marker so this item's hash differs from another delay item with the same
        // duration and logging setting.
        return base.AppendChangeStateHash(hash).Add("ExplicitDelayRecordItem");
    }
}
