// Stand-in of the IDE framework's code model (ICSharpCode.SharpDevelop.Dom, not served): the parts of a partial class joined into one class.
using System.Collections.Generic;

namespace ICSharpCode.SharpDevelop.Dom
{
    public class CompoundClass : DefaultClass
    {
        readonly IList<IClass> parts;

        public CompoundClass(IClass firstPart, IList<IClass> parts)
            : base(firstPart.CompilationUnit, firstPart.DeclaringType, firstPart.Namespace, firstPart.Name)
        {
            this.parts = parts;
            IsPartial = true;
            ClassType = firstPart.ClassType;
            Region = firstPart.Region;
            BodyRegion = firstPart.BodyRegion;
            IsPublic = firstPart.IsPublic;
            IsInternal = firstPart.IsInternal;
            IsStatic = firstPart.IsStatic;
            // Members are copied once, so later changes to a part go unseen; SharpDevelop's
            // CompoundClass reads them from its parts each time.
            foreach (var part in parts)
            {
                foreach (var a in part.Attributes) Attributes.Add(a);
                foreach (var m in part.Methods) Methods.Add(m);
                foreach (var p in part.Properties) Properties.Add(p);
                foreach (var f in part.Fields) Fields.Add(f);
                foreach (var c in part.InnerClasses) InnerClasses.Add(c);
                foreach (var b in part.BaseTypes) BaseTypes.Add(b);
            }
        }

        public override IList<IClass> Parts => parts;

        public override IClass GetCompoundClass() => this;
    }
}
