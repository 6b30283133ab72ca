using System;
using System.ComponentModel;
using System.Linq;
using Ranorex.Core.Testing;

namespace Ranorex.Controls
{
  /// <summary>
  /// A description provider for <see cref="TestSuite"/>: a suite opened read-only shows its properties read-only.
  /// </summary>
  public class TestSuiteDescriptionProvider : TypeDescriptionProvider
  {
    private static readonly TypeDescriptionProvider defaultTypeProvider =
      TypeDescriptor.GetProvider(typeof(TestSuite));

    public TestSuiteDescriptionProvider()
      : base(defaultTypeProvider)
    {
    }

    public override ICustomTypeDescriptor GetTypeDescriptor(Type objectType, object instance)
    {
      var td = base.GetTypeDescriptor(objectType, instance);

      if (instance is not TestSuite testSuite)
        return td;

      return new ReadOnlyWhenTypeDescriptor(td, () => testSuite.IsReadOnly);
    }
  }
}
