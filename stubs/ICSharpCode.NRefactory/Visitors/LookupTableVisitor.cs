// Stand-in of the IDE framework's C# parser library (ICSharpCode.NRefactory, not served): collects the local variables and parameters of the visited members, by name, each visible from its
// declaration to the end of the block that holds it.
using System.Collections.Generic;
using ICSharpCode.NRefactory.Ast;

namespace ICSharpCode.NRefactory.Visitors
{
    public class LookupTableVisitor : AbstractAstVisitor
    {
        public LookupTableVisitor(SupportedLanguage language)
        {
            Language = language;
        }

        public SupportedLanguage Language { get; }

        /// <summary>
        /// Keys are compared exactly whatever the language in this stub, while the library's table
        /// compares Visual Basic names ignoring case; the library also records variables of
        /// foreach, for, using, catch and lambdas, which this stub skips.
        /// </summary>
        public Dictionary<string, List<LocalLookupVariable>> Variables { get; } = new Dictionary<string, List<LocalLookupVariable>>();

        void Add(string name, TypeReference type, Location start, Location end)
        {
            if (!Variables.TryGetValue(name, out var list))
                Variables[name] = list = new List<LocalLookupVariable>();
            list.Add(new LocalLookupVariable(name, type, start, end));
        }

        public override object VisitMethodDeclaration(MethodDeclaration methodDeclaration, object data)
        {
            foreach (var p in methodDeclaration.Parameters)
                Add(p.ParameterName, p.TypeReference, methodDeclaration.Body.StartLocation, methodDeclaration.Body.EndLocation);
            return base.VisitMethodDeclaration(methodDeclaration, data);
        }

        public override object VisitConstructorDeclaration(ConstructorDeclaration constructorDeclaration, object data)
        {
            foreach (var p in constructorDeclaration.Parameters)
                Add(p.ParameterName, p.TypeReference, constructorDeclaration.Body.StartLocation, constructorDeclaration.Body.EndLocation);
            return base.VisitConstructorDeclaration(constructorDeclaration, data);
        }

        public override object VisitLocalVariableDeclaration(LocalVariableDeclaration localVariableDeclaration, object data)
        {
            var end = localVariableDeclaration.Parent?.EndLocation ?? localVariableDeclaration.EndLocation;
            foreach (var name in localVariableDeclaration.VariableNames)
                Add(name, localVariableDeclaration.TypeReference, localVariableDeclaration.StartLocation, end);
            return base.VisitLocalVariableDeclaration(localVariableDeclaration, data);
        }
    }
}
