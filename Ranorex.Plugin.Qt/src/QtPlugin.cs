/*
 * Declares the Qt plugin. The constructor registers three capabilities (QtElement, QtItem and
 * QtWindow), two flavors, five lineage glue rules, three adapter types and two configuration
 * switches with the framework base class. Initialize then attaches a weight hook to the element
 * name attribute, so tooltip elements resolve name with more weight than text. The capability keys
 * used elsewhere, such as "qtelement", are the lowercase forms of the capability names declared
 * here.
 */
using System;
using System.Collections.Generic;
using Ranorex.Core;
using static Ranorex.Core.Configuration;

namespace Ranorex.Plugin
{
  /// <summary>
  /// The whole plugin definition goes to the FlavorPlugin base constructor as data. Only Initialize
  /// adds behavior.
  /// </summary>
  public class QtPlugin : FlavorPlugin
  {
    /// <summary>
    /// QtElement declares four actions and seven attributes. QtItem declares eight attributes and
    /// no actions. QtWindow declares five attributes and is the only capability that passes true
    /// for the boolean argument. Each capability ends with one or two of its own attribute names in
    /// lowercase, or null. The key/type pairs link the lowercase capability keys to the QtElement,
    /// QtWindow and QtItem adapter types. The two configuration keys are case-insensitive strings:
    /// legacy mode defaults to false, and QtQuick scenegraph filtering defaults to true.
    /// </summary>
    public QtPlugin()
      : base("Qt", "A plugin for Qt Widget and QtQuick applications.", "http://www.vendor.example",
        new Capability[] {
          new Capability("QtElement", "QtElem", "The element is a part of a Qt application.", QtCapIcons.Qt_Icon, false,
            new ActionDescriptor[] {
              new ActionDescriptor("GetPropertyValue", "Gets the property value of the specified Qt object.",
                new ActionDescriptor.Argument("returns", typeof(object), "The value of the property."),
                new ActionDescriptor.Argument[] {
                  new ActionDescriptor.Argument("name", typeof(string), "The name of the property.")
                }),
              new ActionDescriptor("SetPropertyValue", "Sets the property value of the specified Qt object.",
                (ActionDescriptor.Argument)null,
                new ActionDescriptor.Argument[] {
                  new ActionDescriptor.Argument("name", typeof(string), "The name of the property."),
                  new ActionDescriptor.Argument("value", typeof(object), "The value of the property to set.")
                }),
              new ActionDescriptor("InvokeMethod", "Invokes a method with no arguments on the specified Qt object.",
                (ActionDescriptor.Argument)null,
                new ActionDescriptor.Argument[] {
                  new ActionDescriptor.Argument("name", typeof(string), "The name of the method.")
                }),
              new ActionDescriptor("PerformClick", "Sends a mouse left button click event on the target.",
                (ActionDescriptor.Argument)null,
                new ActionDescriptor.Argument[] {
                  new ActionDescriptor.Argument("x", typeof(int), "The x client coordinates."),
                  new ActionDescriptor.Argument("y", typeof(int), "The y client coordinates.")
                })
            },
            new AttributeDescriptor[] {
              new AttributeDescriptor("BaseType", "The class name of the base component in the Qt libraries.", typeof(string), 9),
              new AttributeDescriptor("Type", "The class name of the Qt component.", typeof(string), 102),
              new AttributeDescriptor("Name", "The name of the Qt element.", typeof(string), 110),
              new AttributeDescriptor("InternalId", "The (unstable) internal id used to identify the Qt element.", typeof(long), 9),
              new AttributeDescriptor("AccessibleName", "The Accessibility name assigned to the Qt Element.", typeof(string), 105),
              new AttributeDescriptor("AccessibleDescription", "The Accessibility description assigned to the Qt Element.", typeof(string), 99),
              new AttributeDescriptor("ToolTip", "The tooltip text set on the widget.", typeof(string), 99)
            },
            "name", null),
          new Capability("QtItem", "QtItem", "The item is a part of a Qt AbstractItemModel container.", QtCapIcons.Qt_Icon, false,
            new ActionDescriptor[0],
            new AttributeDescriptor[] {
              new AttributeDescriptor("AccessibleText", "The accessible text set on the item.", typeof(string), 103),
              new AttributeDescriptor("AccessibleDescription", "The accessible description set on the item.", typeof(string), 99),
              new AttributeDescriptor("EditableText", "The editor text set on the item.", typeof(string), 9),
              new AttributeDescriptor("ToolTip", "The tool tip text set on the item.", typeof(string), 9),
              new AttributeDescriptor("StatusTip", "The status tip text set on the item.", typeof(string), 9),
              new AttributeDescriptor("TextColor", "The items' text color.", typeof(object), 9),
              new AttributeDescriptor("BackColor", "The items' backgorund color.", typeof(object), 9),
              new AttributeDescriptor("UserData", "Custom user data set on the item.", typeof(object), 9)
            },
            "accessibletext", "editabletext"),
          new Capability("QtWindow", "QtWin", "The element is Qt application window.", QtCapIcons.Qt_Icon, true,
            new ActionDescriptor[0],
            new AttributeDescriptor[] {
              new AttributeDescriptor("RanorexLibVersion", "The version of the Ranorex Qt automation library.", typeof(string), 1),
              new AttributeDescriptor("AppName", "The name of the application this window belongs to.", typeof(string), 102),
              new AttributeDescriptor("AppVersion", "The version of the application this window belongs to.", typeof(string), 9),
              new AttributeDescriptor("QtVersion", "The Qt version of the application this window belongs to.", typeof(string), 9),
              new AttributeDescriptor("CurrentTooltip", "The current tooltip text if a tooltip is visible.", typeof(string), 9)
            },
            "appname", null)
        },
        new Flavor[] { QtFlavor.Instance, QtWebFlavor.Instance },
        new LineageGlueRule[] {
          new QtWindowRule(),
          new QtChildrenRule(),
          new QtNativeChildrenRule(),
          new QtWebDocumentRule(),
          new QtWebChildrenRule()
        },
        new KeyValuePair<string, Type>[] {
          new KeyValuePair<string, Type>("qtelement", typeof(QtElement)),
          new KeyValuePair<string, Type>("qtwindow", typeof(QtWindow)),
          new KeyValuePair<string, Type>("qtitem", typeof(QtItem))
        },
        new CustomConfigurationParam[] {
          new CustomConfigurationParam((CaseInsensitiveString)"plugins.qt.legacymode", "Use QT legacy automation mode", "Qt",
            "Enable Qt legacy automation mode using MSAA and Qt Accessibility.", false),
          new CustomConfigurationParam((CaseInsensitiveString)"plugins.qt.quickfiltered", "Enable filtering on the QtQuick scenegraph", "Qt",
            "Enables filtering the QtQuick scenegraph by skipping or removing unnecessary layout, loader and style items.", true)
        })
    {
    }

    public override void Initialize()
    {
      // The base initialization runs first, and the name-weight handler is attached only after it.
      base.Initialize();
      // Indexes the engine's capability table by "qtelement", the key this constructor registers.
      // The handler runs on every weight resolution for the name attribute and changes the weight
      // only for tooltip elements.
      ElementEngine.Instance.Capabilities["qtelement"].Attributes["name"].WeightResolving += (o, e) => {
        if(e.Element.Role == Role.ToolTip) {
          // Sets name one above the weight that the ToolTip role's text attribute resolves to with
          // a null argument. For example, if text resolves to 100, name gets 101, so name's weight
          // is strictly higher than text's.
          e.Weight = Role.ToolTip.Attributes["text"].ResolveWeight(null) + 1;
        }
      };
    }
  }
}
