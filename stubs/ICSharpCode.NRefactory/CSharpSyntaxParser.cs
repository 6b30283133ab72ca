// Stand-in of the IDE framework's C# parser library (ICSharpCode.NRefactory, not served): the C# parser: Roslyn parses the text, and the nodes that the add-ins visit (namespaces,
// usings, types, members, attributes, blocks, local variables, member accesses, calls, names and literals) are taken
// into the syntax tree; the syntax between them is passed through.
using System.Linq;
using ICSharpCode.NRefactory.Ast;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using Microsoft.CodeAnalysis.Text;
using Attribute = ICSharpCode.NRefactory.Ast.Attribute;

namespace ICSharpCode.NRefactory
{
    /// <summary>
    /// Parses the text with Roslyn rather than the library's own C# parser. Parse and Convert build
    /// nodes only for the syntax kinds named above. Any other Roslyn node gets no node of its own;
    /// AddChildren attaches its converted descendants to the nearest converted ancestor. So
    /// statements such as if or return leave no node here, unlike the library, whose tree has a
    /// node for each statement.
    /// </summary>
    class CSharpSyntaxParser : IParser
    {
        readonly string text;
        SyntaxTree tree;

        public CSharpSyntaxParser(string text)
        {
            this.text = text;
        }

        public CompilationUnit CompilationUnit { get; private set; }

        public int ErrorCount => tree?.GetDiagnostics().Count(d => d.Severity == DiagnosticSeverity.Error) ?? 0;

        public void Parse()
        {
            tree = CSharpSyntaxTree.ParseText(text);
            CompilationUnit = new CompilationUnit();
            SetLocation(CompilationUnit, tree.GetRoot());
            AddChildren(CompilationUnit, tree.GetRoot());
        }

        public Expression ParseExpression()
        {
            var syntax = SyntaxFactory.ParseExpression(text);
            return syntax.GetDiagnostics().Any(d => d.Severity == DiagnosticSeverity.Error) ? null : Convert(syntax) as Expression;
        }

        static Location ToLocation(LinePosition position) => new Location(position.Character + 1, position.Line + 1);

        static void SetLocation(INode node, SyntaxNode syntax)
        {
            var span = syntax.GetLocation().GetLineSpan();
            node.StartLocation = ToLocation(span.StartLinePosition);
            node.EndLocation = ToLocation(span.EndLinePosition);
        }

        static Location Start(SyntaxToken token) => ToLocation(token.GetLocation().GetLineSpan().StartLinePosition);

        static Location End(SyntaxToken token) => ToLocation(token.GetLocation().GetLineSpan().EndLinePosition);

        void AddChildren(AbstractNode parent, SyntaxNode syntax)
        {
            foreach (var child in syntax.ChildNodes())
            {
                var node = Convert(child);
                if (node == null)
                {
                    AddChildren(parent, child);
                }
                else
                {
                    parent.AddChild(node);
                }
            }
        }

        static Modifiers GetModifiers(SyntaxTokenList tokens)
        {
            var modifiers = Modifiers.None;
            foreach (var token in tokens)
            {
                switch (token.Kind())
                {
                    case SyntaxKind.PublicKeyword: modifiers |= Modifiers.Public; break;
                    case SyntaxKind.InternalKeyword: modifiers |= Modifiers.Internal; break;
                    case SyntaxKind.PrivateKeyword: modifiers |= Modifiers.Private; break;
                    case SyntaxKind.ProtectedKeyword: modifiers |= Modifiers.Protected; break;
                    case SyntaxKind.StaticKeyword: modifiers |= Modifiers.Static; break;
                    case SyntaxKind.AbstractKeyword: modifiers |= Modifiers.Abstract; break;
                    case SyntaxKind.VirtualKeyword: modifiers |= Modifiers.Virtual; break;
                    case SyntaxKind.SealedKeyword: modifiers |= Modifiers.Sealed; break;
                    case SyntaxKind.OverrideKeyword: modifiers |= Modifiers.Override; break;
                    case SyntaxKind.ReadOnlyKeyword: modifiers |= Modifiers.Readonly; break;
                    case SyntaxKind.ConstKeyword: modifiers |= Modifiers.Const; break;
                    case SyntaxKind.PartialKeyword: modifiers |= Modifiers.Partial; break;
                }
            }
            return modifiers;
        }

        void Fill(AttributedNode node, MemberDeclarationSyntax syntax, string name)
        {
            SetLocation(node, syntax);
            node.Name = name;
            node.Modifier = GetModifiers(syntax.Modifiers);
            foreach (var attribute in syntax.AttributeLists.SelectMany(l => l.Attributes))
            {
                var converted = new Attribute { Name = attribute.Name.ToString() };
                SetLocation(converted, attribute);
                foreach (var argument in attribute.ArgumentList?.Arguments ?? default(SeparatedSyntaxList<AttributeArgumentSyntax>))
                {
                    // Named arguments, written as name = value or name: value, are dropped here.
                    // So are arguments that convert to no expression. The library's Attribute
                    // keeps named arguments in its NamedArguments list.
                    if (argument.NameEquals == null && argument.NameColon == null && Convert(argument.Expression) is Expression expression)
                        converted.PositionalArguments.Add(expression);
                }
                node.Attributes.Add(converted);
            }
        }

        BlockStatement Body(SyntaxNode body)
        {
            if (body == null)
                return BlockStatement.Null;
            var block = new BlockStatement();
            SetLocation(block, body);
            AddChildren(block, body);
            return block;
        }

        void AddParameters(System.Collections.Generic.List<ParameterDeclarationExpression> list, ParameterListSyntax parameters)
        {
            foreach (var p in parameters.Parameters)
            {
                var parameter = new ParameterDeclarationExpression { ParameterName = p.Identifier.ValueText, TypeReference = new TypeReference(p.Type?.ToString()) };
                foreach (var modifier in p.Modifiers)
                {
                    if (modifier.IsKind(SyntaxKind.OutKeyword))
                        parameter.ParamModifier |= ParameterModifiers.Out;
                    else if (modifier.IsKind(SyntaxKind.RefKeyword))
                        parameter.ParamModifier |= ParameterModifiers.Ref;
                }
                SetLocation(parameter, p);
                list.Add(parameter);
            }
        }

        INode Convert(SyntaxNode syntax)
        {
            switch (syntax)
            {
                case BaseNamespaceDeclarationSyntax ns:
                {
                    var node = new NamespaceDeclaration { Name = ns.Name.ToString() };
                    SetLocation(node, ns);
                    AddChildren(node, ns);
                    return node;
                }
                case UsingDirectiveSyntax u:
                {
                    var node = new UsingDeclaration { Name = u.Alias == null ? u.NamespaceOrType.ToString() : null };
                    SetLocation(node, u);
                    return node;
                }
                case EnumDeclarationSyntax enumeration:
                {
                    var node = new TypeDeclaration { Type = ClassType.Enum };
                    Fill(node, enumeration, enumeration.Identifier.ValueText);
                    node.BodyStartLocation = Start(enumeration.OpenBraceToken);
                    return node;
                }
                case DelegateDeclarationSyntax del:
                {
                    var node = new TypeDeclaration { Type = ClassType.Delegate };
                    Fill(node, del, del.Identifier.ValueText);
                    return node;
                }
                case TypeDeclarationSyntax type:
                {
                    var node = new TypeDeclaration
                    {
                        Type = type is InterfaceDeclarationSyntax ? ClassType.Interface : type is StructDeclarationSyntax ? ClassType.Struct : ClassType.Class,
                    };
                    Fill(node, type, type.Identifier.ValueText);
                    node.BodyStartLocation = Start(type.OpenBraceToken);
                    foreach (var baseType in type.BaseList?.Types ?? default(SeparatedSyntaxList<BaseTypeSyntax>))
                        node.BaseTypes.Add(new TypeReference(baseType.Type.ToString()));
                    foreach (var member in type.Members)
                        node.AddChild(Convert(member));
                    return node;
                }
                case MethodDeclarationSyntax method:
                {
                    var node = new MethodDeclaration { TypeReference = new TypeReference(method.ReturnType.ToString()) };
                    Fill(node, method, method.Identifier.ValueText);
                    AddParameters(node.Parameters, method.ParameterList);
                    node.Body = Body((SyntaxNode)method.Body ?? method.ExpressionBody);
                    node.AddChild(node.Body.IsNull ? null : node.Body);
                    return node;
                }
                case ConstructorDeclarationSyntax constructor:
                {
                    var node = new ConstructorDeclaration();
                    Fill(node, constructor, constructor.Identifier.ValueText);
                    AddParameters(node.Parameters, constructor.ParameterList);
                    node.Body = Body((SyntaxNode)constructor.Body ?? constructor.ExpressionBody);
                    node.AddChild(node.Body.IsNull ? null : node.Body);
                    return node;
                }
                case PropertyDeclarationSyntax property:
                {
                    var node = new PropertyDeclaration { TypeReference = new TypeReference(property.Type.ToString()) };
                    Fill(node, property, property.Identifier.ValueText);
                    if (property.AccessorList != null)
                    {
                        node.BodyStart = Start(property.AccessorList.OpenBraceToken);
                        node.BodyEnd = End(property.AccessorList.CloseBraceToken);
                        foreach (var accessor in property.AccessorList.Accessors)
                        {
                            var span = accessor.GetLocation().GetLineSpan();
                            if (accessor.Keyword.IsKind(SyntaxKind.GetKeyword))
                            {
                                node.GetRegionStart = ToLocation(span.StartLinePosition);
                                node.GetRegionEnd = ToLocation(span.EndLinePosition);
                            }
                            else
                            {
                                node.SetRegionStart = ToLocation(span.StartLinePosition);
                                node.SetRegionEnd = ToLocation(span.EndLinePosition);
                            }
                            // The statements of each accessor become children of the property node
                            // itself, with only their locations kept apart. The library keeps them
                            // in separate get and set region nodes, each with its own block.
                            AddChildren(node, accessor);
                        }
                    }
                    else if (property.ExpressionBody != null)
                    {
                        node.BodyStart = node.GetRegionStart = ToLocation(property.ExpressionBody.GetLocation().GetLineSpan().StartLinePosition);
                        node.BodyEnd = node.GetRegionEnd = node.EndLocation;
                        AddChildren(node, property.ExpressionBody);
                    }
                    return node;
                }
                case FieldDeclarationSyntax field:
                {
                    var node = new FieldDeclaration { TypeReference = new TypeReference(field.Declaration.Type.ToString()) };
                    Fill(node, field, field.Declaration.Variables.First().Identifier.ValueText);
                    node.FieldNames.AddRange(field.Declaration.Variables.Select(v => v.Identifier.ValueText));
                    AddChildren(node, field.Declaration);
                    return node;
                }
                case BlockSyntax block:
                    return Body(block);
                case LocalDeclarationStatementSyntax local:
                {
                    var node = new LocalVariableDeclaration { TypeReference = new TypeReference(local.Declaration.Type.ToString()) };
                    SetLocation(node, local);
                    node.VariableNames.AddRange(local.Declaration.Variables.Select(v => v.Identifier.ValueText));
                    AddChildren(node, local.Declaration);
                    return node;
                }
                case MemberAccessExpressionSyntax access:
                {
                    var node = new MemberReferenceExpression { MemberName = access.Name.Identifier.ValueText };
                    SetLocation(node, access);
                    node.TargetObject = Convert(access.Expression) as Expression;
                    node.AddChild(node.TargetObject);
                    return node;
                }
                case InvocationExpressionSyntax invocation:
                {
                    var node = new InvocationExpression();
                    SetLocation(node, invocation);
                    node.TargetObject = Convert(invocation.Expression) as Expression;
                    node.AddChild(node.TargetObject);
                    foreach (var argument in invocation.ArgumentList.Arguments)
                    {
                        var converted = Convert(argument.Expression);
                        if (converted is Expression expression)
                        {
                            node.Arguments.Add(expression);
                            node.AddChild(expression);
                        }
                        else if (converted == null)
                        {
                            AddChildren(node, argument.Expression);
                        }
                    }
                    return node;
                }
                case IdentifierNameSyntax identifier:
                {
                    var node = new IdentifierExpression { Identifier = identifier.Identifier.ValueText };
                    SetLocation(node, identifier);
                    return node;
                }
                case ThisExpressionSyntax thisExpression:
                {
                    var node = new ThisReferenceExpression();
                    SetLocation(node, thisExpression);
                    return node;
                }
                case LiteralExpressionSyntax literal:
                {
                    var node = new PrimitiveExpression { Value = literal.Token.Value, StringValue = literal.Token.Text };
                    SetLocation(node, literal);
                    return node;
                }
                default:
                    return null;
            }
        }
    }
}
