// Stand-in of the IDE framework's C# language binding parser (not served): reads a C# file with the parser library
// into the code model: the file's classes (nested ones too) with their attributes, base types, methods, constructors,
// properties and fields, and the regions of each.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ICSharpCode.NRefactory;
using ICSharpCode.NRefactory.Ast;
using ClassType = ICSharpCode.SharpDevelop.Dom.ClassType;

namespace ICSharpCode.SharpDevelop.Dom
{
    class CSharpCodeParser : ICSharpCode.SharpDevelop.IParser
    {
        public bool CanParse(string fileName) => ParserFactory.GetSupportedLanguage(fileName) == SupportedLanguage.CSharp;

        public ICompilationUnit Parse(IProjectContent projectContent, string fileName, ITextBuffer fileContent)
        {
            var parser = ParserFactory.CreateParser(SupportedLanguage.CSharp, new StringReader(fileContent.Text));
            parser.Parse();
            var unit = new DefaultCompilationUnit(projectContent) { FileName = fileName, ErrorsDuringCompile = parser.ErrorCount > 0 };
            Read(unit, parser.CompilationUnit, null, string.Empty);
            return unit;
        }

        static DomRegion Region(Location start, Location end) => start.IsEmpty ? DomRegion.Empty : new DomRegion(start.Line, start.Column, end.Line, end.Column);

        static void Read(DefaultCompilationUnit unit, INode node, DefaultClass declaringType, string nameSpace)
        {
            // Events, indexers and delegates fall to no case and are left out, unlike
            // SharpDevelop's C# parser, which adds events to the class, indexers as properties and
            // delegates as classes.
            foreach (var child in node.Children)
            {
                switch (child)
                {
                    case UsingDeclaration usingDeclaration when usingDeclaration.Name != null:
                        unit.Usings.Add(usingDeclaration.Name);
                        break;
                    case NamespaceDeclaration namespaceDeclaration:
                        var inner = nameSpace.Length == 0 ? namespaceDeclaration.Name : nameSpace + "." + namespaceDeclaration.Name;
                        unit.Usings.Add(inner);
                        Read(unit, namespaceDeclaration, declaringType, inner);
                        break;
                    case TypeDeclaration type:
                        var c = new DefaultClass(unit, declaringType, nameSpace, type.Name)
                        {
                            IsPartial = (type.Modifier & Modifiers.Partial) != 0,
                            ClassType = (ClassType)(int)type.Type,
                            Region = Region(type.StartLocation, type.EndLocation),
                            BodyRegion = Region(type.BodyStartLocation, type.EndLocation),
                        };
                        Fill(unit, c, type);
                        foreach (var baseType in type.BaseTypes)
                            c.BaseTypes.Add(new DefaultReturnType(baseType.Type, unit.ProjectContent, unit.Usings));
                        if (declaringType == null)
                            unit.Classes.Add(c);
                        else
                            declaringType.InnerClasses.Add(c);
                        Read(unit, type, c, nameSpace);
                        break;
                    case MethodDeclaration method when declaringType != null:
                        var m = new DefaultMethod(declaringType, method.Name) { ReturnType = Type(unit, method.TypeReference) };
                        AddParameters(unit, m.Parameters, method.Parameters);
                        Fill(unit, m, method, method.Body);
                        declaringType.Methods.Add(m);
                        break;
                    case ConstructorDeclaration constructor when declaringType != null:
                        var ctor = new DefaultMethod(declaringType, "#ctor") { IsConstructor = true };
                        AddParameters(unit, ctor.Parameters, constructor.Parameters);
                        Fill(unit, ctor, constructor, constructor.Body);
                        declaringType.Methods.Add(ctor);
                        break;
                    case PropertyDeclaration property when declaringType != null:
                        var p = new DefaultProperty(declaringType, property.Name)
                        {
                            ReturnType = Type(unit, property.TypeReference),
                            GetterRegion = Region(property.GetRegionStart, property.GetRegionEnd),
                            SetterRegion = Region(property.SetRegionStart, property.SetRegionEnd),
                        };
                        Fill(unit, p, property, null);
                        p.BodyRegion = Region(property.BodyStart, property.BodyEnd);
                        declaringType.Properties.Add(p);
                        break;
                    case FieldDeclaration field when declaringType != null:
                        foreach (var name in field.FieldNames)
                        {
                            var f = new DefaultField(declaringType, name) { ReturnType = Type(unit, field.TypeReference) };
                            Fill(unit, f, field, null);
                            declaringType.Fields.Add(f);
                        }
                        break;
                }
            }
        }

        static IReturnType Type(DefaultCompilationUnit unit, TypeReference type) => type == null ? null : Type(unit, type.Type);

        /// <summary>The type of a name as written; a generic one (Name&lt;A, B&gt;) is constructed from its unbound type and its type arguments.</summary>
        static IReturnType Type(DefaultCompilationUnit unit, string name)
        {
            var open = name.IndexOf('<');
            if (open <= 0 || !name.EndsWith(">"))
                return new DefaultReturnType(name, unit.ProjectContent, unit.Usings);
            var arguments = new List<IReturnType>();
            int depth = 0, start = open + 1;
            for (var i = start; i < name.Length - 1; i++)
            {
                if (name[i] == '<')
                    depth++;
                else if (name[i] == '>')
                    depth--;
                else if (name[i] == ',' && depth == 0)
                {
                    arguments.Add(Type(unit, name.Substring(start, i - start).Trim()));
                    start = i + 1;
                }
            }
            arguments.Add(Type(unit, name.Substring(start, name.Length - 1 - start).Trim()));
            return new ConstructedReturnType(new DefaultReturnType(name.Substring(0, open), unit.ProjectContent, unit.Usings), arguments);
        }

        static void AddParameters(DefaultCompilationUnit unit, IList<IParameter> target, IEnumerable<ParameterDeclarationExpression> parameters)
        {
            foreach (var parameter in parameters)
                target.Add(new DefaultParameter(parameter.ParameterName, Type(unit, parameter.TypeReference))
                {
                    IsOut = (parameter.ParamModifier & ParameterModifiers.Out) != 0,
                    IsRef = (parameter.ParamModifier & ParameterModifiers.Ref) != 0,
                });
        }

        static void Fill(DefaultCompilationUnit unit, AbstractEntity entity, AttributedNode node, BlockStatement body = null)
        {
            entity.IsPublic = (node.Modifier & Modifiers.Public) != 0;
            entity.IsInternal = (node.Modifier & Modifiers.Internal) != 0;
            entity.IsProtected = (node.Modifier & Modifiers.Protected) != 0;
            entity.IsStatic = (node.Modifier & (Modifiers.Static | Modifiers.Const)) != 0;
            if (!(entity is DefaultClass))
            {
                entity.Region = Region(node.StartLocation, node.EndLocation);
                entity.BodyRegion = body == null || body.IsNull ? entity.Region : Region(body.StartLocation, body.EndLocation);
            }
            foreach (var attribute in node.Attributes)
            {
                var a = new DefaultAttribute(new AttributeReturnType(attribute.Name, unit.ProjectContent, unit.Usings)) { Region = Region(attribute.StartLocation, attribute.EndLocation) };
                foreach (var argument in attribute.PositionalArguments)
                    a.PositionalArguments.Add((argument as PrimitiveExpression)?.Value ?? argument.ToString());
                entity.Attributes.Add(a);
            }
        }
    }
}
