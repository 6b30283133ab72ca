/*
 * Base pad that registers its control and property container with RxContentPropertyService on
 * construction and removes them on disposal.
 */
using ICSharpCode.SharpDevelop.Gui;
using Ranorex.Controls.Infrastructure;

using Control = System.Windows.Forms.Control;

namespace Ranorex.Sharpdevelop {
  abstract class RxPadContent : AbstractPadContent, IHasPropertyContainer {
    /// <summary>
    /// Field initializers run before the constructor body, so the container is not null when it is
    /// registered.
    /// </summary>
    private PropertyContainer propertyContainer = new PropertyContainer ();

    protected RxPadContent () {
      RxContentPropertyService.AddPropertyControls ( Control, PropertyContainer );
    }

    public PropertyContainer PropertyContainer {
      get
      { return propertyContainer; }
    }

    public override void Dispose ()
    {
      RxContentPropertyService.RemovePropertyControls( Control );
      base.Dispose();
    }
  }
}
