/*
 * Walks a code file's syntax tree and records each expression that resolves to a member or class
 * held in a repository member tree, pairing the expression with that tree entry's Guid.
 * ResolveReferences is the entry point. It clears earlier results, loads the full AST, creates the
 * shared resolver and resolve visitor, then lets the AST accept this visitor. The declaration
 * overrides re-initialize that resolver at each type, constructor, method, property and field, so
 * that VisitMemberReferenceExpression resolves names in the right scope while it climbs member
 * chains and checks each link against the tree. If the tree walk throws, the partial results are
 * dropped and a text-search fallback scans the file with one finder per tracked entity and
 * resolves each hit.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Hornung.ResourceToolkit;
using Hornung.ResourceToolkit.Resolver;
using ICSharpCode.Core;
using ICSharpCode.NRefactory;
using ICSharpCode.NRefactory.Ast;
using ICSharpCode.NRefactory.Visitors;
using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Dom;
using ICSharpCode.SharpDevelop.Dom.NRefactoryResolver;
using ICSharpCode.SharpDevelop.Editor;
using ICSharpCode.SharpDevelop.Project;
using ICSharpCode.SharpDevelop.Refactoring;

namespace Ranorex.Sharpdevelop
{
	/// <summary>
	/// Finds references to repository items in a code file.
	/// </summary>
	class FindRepositoryReferencesVisitor : AbstractAstVisitor
	{
		private readonly ParseInformation parseInformation;
		private readonly string codeFileName;
		private readonly RepositoryMemberTree repoMemberTree;
		/// <summary>
		/// Used as a set: each Guid is both key and value, so a repeated reference adds no second
		/// entry here.
		/// </summary>
		private readonly Dictionary<Guid, Guid> referencedIds = new Dictionary<Guid, Guid>();
		/// <summary>
		/// Keeps every hit, including repeats of the same entry at different places.
		/// </summary>
		private readonly List<RepoCodeReference> resolveResults = new List<RepoCodeReference>();

		/// <summary>
		/// Assigned only by the text-search fallback.
		/// </summary>
		IExpressionFinder expressionFinder;
		CompilationUnit fullCu;
		/// <summary>
		/// Stays null when the project service does not know the file; the fallback may replace it
		/// with a lower-cased copy.
		/// </summary>
		string fileContent;
		ResolveVisitor resolveVisitor;
		/// <summary>
		/// VisitTypeDeclaration, VisitPropertyDeclaration and VisitFieldDeclaration call this
		/// without a null check, so ResolveReferences must assign it before the AST accepts this
		/// visitor.
		/// </summary>
		NRefactoryResolver resolver;

		internal FindRepositoryReferencesVisitor(string codeFileName,
		                                         RepositoryMemberTree repoMemberTree)
		{
			if (ICSharpCode.Core.LoggingService.IsTraceEnabled) {
				LoggingService.Trace("FindRepositoryReferencesVisitor: CodeFileName: " + codeFileName);
			}
			// File content is read through the project's file lookup, so a file outside any
			// project leaves fileContent unset.
			var fpci = ProjectService.FindFile(codeFileName);
			if (fpci != null) {
				var tb = new ParseableFileContentFinder().Create(FileName.Create(fpci.FileName));
				fileContent = tb == null ? string.Empty : tb.Text;
			}
			this.codeFileName = codeFileName;
			this.repoMemberTree = repoMemberTree;

			if (LoggingService.IsTraceEnabled) {
				LoggingService.Trace("FindRepositoryReferencesVisitor: repoMemberTree.Root: "
				                     + repoMemberTree.Root.AccessProperty.Name);
			}
			// Captured once; every later resolver.Initialize call reuses this parse information.
			parseInformation = ParserService.GetParseInformation(codeFileName);
		}

		public List<RepoCodeReference> ResolveResults {
			get {
				return resolveResults;
			}
		}

		internal List<Guid> ReferencedIds {
			get {
				// Returns a new list of the distinct ids, so callers cannot alter the visitor's
				// set.
				return new List<Guid>(referencedIds.Values);
			}
		}

		/// <summary>
		/// For a chain such as a.b.c this runs on the outer ".c" node, first recursing into "a.b"
		/// to get the parent's ResolveResult. A parent that fails validation ends the whole chain
		/// with null. For a root access such as a.b, "a" itself is resolved and recorded when "b"
		/// is a tracked name. The returned ResolveResult becomes the parent result for the caller
		/// one level out.
		/// </summary>
		public override object VisitMemberReferenceExpression(MemberReferenceExpression memRefExp, object data)
		{
			if (LoggingService.IsTraceEnabled) {
				LoggingService.Trace("FindRepositoryReferencesVisitor.VisitMemberReferenceExpression: MemberName: " + memRefExp.MemberName);
			}
			ICSharpCode.SharpDevelop.Dom.ResolveResult parentRes;
			Guid parentId;
			RepoEntryNode parentNode;
			ICSharpCode.SharpDevelop.Dom.ResolveResult mrr;

			var mbr = memRefExp.TargetObject  as MemberReferenceExpression;
			if (mbr != null) {
				parentRes = mbr.AcceptVisitor(this, null) as ICSharpCode.SharpDevelop.Dom.ResolveResult;
				if (!ValidateResult(parentRes, out parentId, out parentNode)) {
					return null;
				}
			} else if (null != memRefExp.TargetObject && IsNameOfInterest(memRefExp.MemberName)) {
				// resolve the target object for root level method calls, properties, fields, etc.
				parentRes = ResolveMember(memRefExp.TargetObject);
				// A resolved but unvalidated root target still falls through, with an empty
				// parentId and a null parentNode.
				if (ValidateResult(parentRes, out parentId, out parentNode)) {
					AddResult(memRefExp.TargetObject, parentRes, parentId);
				} else if (null == parentRes) {
					// Nothing resolved for the target, so the default traversal still visits
					// nested expressions such as call arguments.
					return base.VisitMemberReferenceExpression(memRefExp, data);
				}
			} else {
				return base.VisitMemberReferenceExpression(memRefExp, data);
			}

			if (!IsNameOfInterest(memRefExp.MemberName)) {
				return null;
			}

			if (null == parentRes || !parentRes.IsValid) {
				return null;
			}

			// The tree lookup is tried first. It returns null for an empty parentId, so a root
			// access with an untracked parent always reaches the resolver below.
			mrr = ResolveMemberFromNode(memRefExp, parentId, parentNode);
			if (null == mrr) {
				// try to resolve the outer ResolveResult which the attach validation needs
				var outerMbr = memRefExp.Parent as InvocationExpression;
				// When the member is the callee of an invocation, the whole call is resolved
				// instead of the bare member reference.
				mrr = (null != outerMbr)
					? ResolveMember(outerMbr)
					: ResolveMember(memRefExp);
			}

			Guid id;
			// parentNode is reused only as the out slot; its earlier value is no longer needed
			// here.
			if (!ValidateResult(mrr, out id, out parentNode)) {
				return null;
			}

			AddResult(memRefExp, mrr, id);

			// well, local scoping hides the Parent so we don't have to explicitly IgnoreChildren here.
			return mrr;
		}

		public override object VisitTypeDeclaration(TypeDeclaration typeDeclaration, object data)
		{
			if (LoggingService.IsTraceEnabled) {
				LoggingService.Trace($"FindRepositoryReferencesVisitor.VisitTypeDeclaration: typeDeclaration: {typeDeclaration}");
			}
			// Sets the resolver's scope to the class, so field initializers and nested expressions
			// resolve against it. A failure is only logged and the walk continues.
			if (!resolver.Initialize(parseInformation, typeDeclaration.StartLocation.Line, typeDeclaration.StartLocation.Column)) {
				LoggingService.Error($"FindRepositoryReferencesVisitor.VisitTypeDeclaration : Failed to initialize resolver for TypeDeclaration: {typeDeclaration}");
			}
			return base.VisitTypeDeclaration(typeDeclaration, data);
		}

		public override object VisitConstructorDeclaration(ConstructorDeclaration constructorDeclaration, object data)
		{
			// Declarations without a body are skipped. Otherwise the lookup table of locals and
			// parameters is built, so references to them inside the body can be resolved.
			if (!constructorDeclaration.Body.IsNull && resolver != null) {
				if (LoggingService.IsTraceEnabled) {
					LoggingService.Trace($"FindRepositoryReferencesVisitor.VisitConstructorDeclaration: constructorDeclaration: {constructorDeclaration}");
				}
				if (resolver.Initialize(parseInformation, constructorDeclaration.Body.StartLocation.Line, constructorDeclaration.Body.StartLocation.Column)) {
					resolver.RunLookupTableVisitor(constructorDeclaration);
				} else {
					LoggingService.Error($"FindRepositoryReferencesVisitor.VisitConstructorDeclaration : Failed to initialize resolver for ConstructorDeclaration: {constructorDeclaration}");
				}
			}
			return base.VisitConstructorDeclaration(constructorDeclaration, data);
		}

		public override object VisitMethodDeclaration(MethodDeclaration methodDeclaration, object data)
		{
			if (!methodDeclaration.Body.IsNull && resolver != null) {
				if (LoggingService.IsTraceEnabled) {
					LoggingService.Trace($"FindRepositoryReferencesVisitor.VisitMethodDeclaration: methodDeclaration: {methodDeclaration}");
				}
				if (resolver.Initialize(parseInformation, methodDeclaration.Body.StartLocation.Line, methodDeclaration.Body.StartLocation.Column)) {
					resolver.RunLookupTableVisitor(methodDeclaration);
				} else {
					LoggingService.Error($"FindRepositoryReferencesVisitor.VisitMethodDeclaration : Failed to initialize resolver for MethodDeclaration: {methodDeclaration}");
				}
			}
			return base.VisitMethodDeclaration(methodDeclaration, data);
		}

		/// <summary>
		/// Properties use BodyStart rather than StartLocation as the resolver position.
		/// </summary>
		public override object VisitPropertyDeclaration(PropertyDeclaration propertyDeclaration, object data)
		{
			if (LoggingService.IsTraceEnabled) {
				LoggingService.Trace($"FindRepositoryReferencesVisitor.VisitPropertyDeclaration: propertyDeclaration: {propertyDeclaration}");
			}
			if (resolver.Initialize(parseInformation, propertyDeclaration.BodyStart.Line, propertyDeclaration.BodyStart.Column)) {
				resolver.RunLookupTableVisitor(propertyDeclaration);
			} else {
				LoggingService.Error($"FindRepositoryReferencesVisitor.VisitPropertyDeclaration : Failed to initialize resolver for PropertyDeclaration: {propertyDeclaration}");
			}
			return base.VisitPropertyDeclaration(propertyDeclaration, data);
		}

		public override object VisitFieldDeclaration(FieldDeclaration fieldDeclaration, object data)
		{
			if (LoggingService.IsTraceEnabled) {
				LoggingService.Trace($"FindRepositoryReferencesVisitor.VisitFieldDeclaration: fieldDeclaration: {fieldDeclaration}");
			}
			// Re-initializes only when the resolver does not report itself as already initialized
			// at the field's start.
			if (!resolver.Initialized(fieldDeclaration.StartLocation.Line, fieldDeclaration.StartLocation.Column)) {
				if (!resolver.Initialize(parseInformation, fieldDeclaration.StartLocation.Line, fieldDeclaration.StartLocation.Column)) {
					LoggingService.Error($"FindRepositoryReferencesVisitor.VisitFieldDeclaration : Failed to initialize resolver for FieldDeclaration: {fieldDeclaration}");
				}
			}
			return base.VisitFieldDeclaration(fieldDeclaration, data);
		}

		internal void ResolveReferences()
		{
			ClearResults();

			// Files with no supported language return here with empty results.
			var slang = ParserFactory.GetSupportedLanguage(codeFileName);
			if (!slang.HasValue) {
				return; // VSCode etc.
			}
			fullCu = NRefactoryAstCacheService.GetFullAst(slang.Value, codeFileName, fileContent);
			if (fullCu != null) {
				// The resolver and resolve visitor are recreated on every call, so nothing carries
				// over between runs.
				resolver = ResourceResolverService.CreateResolver(codeFileName) as NRefactoryResolver;
				resolveVisitor = new ResolveVisitor(resolver);
				try {
					// NOTE: we abuse the ResolveVisitor/Resolver here to get all Guids.
					//       We can't rely on entities, because we have to find all local usages
					//       of a constant as well. The position of the usage is meaningless,
					//       since they are all referencing the same value. So, position
					//       AND entity are stored AND related to each other here.
					fullCu.AcceptVisitor(this, null);
				}
				catch (Exception ex) {
					// The RepositoryMemberVisitorHelper sometimes can't cope.
					// There are mysterious, rare cases like RANOREXPLANG-2337 which cause internal
					// NREfactory ParseErrors. Then the resolver works, but the helper fails with a NRE
					// in the first step (FindClass()) and refactoring fails.
					// FALLBACK: try to resolve on a file level
					LoggingService.Error(ex);
					try {
						// Drops whatever the failed tree walk had recorded before the fallback
						// adds its own results.
						ClearResults();
						ResolveWithRefactoringService();
					}
					catch (Exception exFallback) {
						LoggingService.Error(exFallback);
						// A fallback failure is logged and rethrown to the caller; the first
						// exception was only logged.
						throw;
					}
				}
			}
		}

		// because NRefactory might not have valid position information (look at NRefact-1.0-Locations.patch)!
		private Expression GetExpressionFromLocation(ICSharpCode.NRefactory.Location location)
		{
			// Searches the whole AST for the node at the location; FoundExpression may be null,
			// and the caller then skips the hit.
			var fe = new FindExpressionVisitor(location);
			fullCu.AcceptVisitor(fe, null);

			if (null == fe.FoundNode) {
				LoggingService.ErrorFormatted("GetExpressionFromLocation Failed to find ATS INode: \n    In: {0}\n    At: {1}", codeFileName, location);
			}
			return fe.FoundExpression;
		}

		private bool IsNameOfInterest(string name)
		{
			// Filters on the simple name only, not on the declaring type; ValidateResult and
			// ResolveMemberFromNode do the type checks.
			return repoMemberTree.NamesUsedInTree.Contains(name);
		}

		private void ClearResults()
		{
			referencedIds.Clear();
			resolveResults.Clear();
		}

		/// <summary>
		/// Scans the text for the nearest match of any entity's finder, resolves the expression
		/// there, and records it when it resolves to one of the matched entities. The loop repeats
		/// from just past each match until no finder matches.
		/// </summary>
		private void ResolveWithRefactoringService()
		{
			// our file/external data, e.g. from VSCode
			expressionFinder = ParserService.GetExpressionFinder(codeFileName);
			if (expressionFinder == null) {
				throw new InvalidOperationException("Failed to get expression finder for: " + codeFileName);
			}

			// The field itself is replaced, so later reads in this run also see the lower-cased
			// text.
			if (resolver.LanguageProperties.CaseInsensitive)
				fileContent = fileContent.ToLowerInvariant();

			var entityReferenceTextFinders = GetEntityReferenceTextFinders();

			var current = TextFinderMatch.Empty;

			do {
				// find next reference
				var matchingEntities = new List<IEntity>();
				var match = TextFinderMatch.Empty;
				foreach (var @group in entityReferenceTextFinders)
				{
					// The search starts one character past the previous match's end; for a match
					// at 10 with length 4 it resumes at 15.
					var m = @group.Key.Find(fileContent, current.Position + current.Length + 1);
					if (m.Position >= 0)
					{
						// Keeps the earliest match and every entity tied at that position. For
						// finders hitting at 40, 25 and 25, the list becomes [first] at 40, is
						// cleared for 25, then holds both entities at 25.
						if (m.Position < match.Position)
							matchingEntities.Clear();
						if (match.Position < 0 || m.Position <= match.Position)
						{
							matchingEntities.Add(@group.Value);
							match = m;
						}
					}
				}
				current = match;

				// A position greater than Empty's means some finder matched; otherwise the
				// do-while ends below.
				if (current.Position > TextFinderMatch.Empty.Position)
				{
					// found next reference - check if we really want to replace that one
					var expr = expressionFinder.FindFullExpression(fileContent, current.ResolvePosition);

					// X is used as the column and Y as the line, the same way TryResolveMatch
					// passes them to the resolver.
					var position = RefactoringService.GetPosition(fileContent, current.ResolvePosition);

					ICSharpCode.SharpDevelop.Dom.ResolveResult rr;
					IEntity resolvedEntity;
					if (this.TryResolveMatch(matchingEntities, position, ref expr, out rr, out resolvedEntity)) {
						// successfully resolved (potential) match; add result
						// use one char after the start of the match to make ResolveMember return the full
						// MemberReferenceExpression (where ')' character of method calls are not always covered by a location)
						var entityPosition = RefactoringService.GetPosition(fileContent, current.ResolvePosition + 1);
						var entityLocation = new ICSharpCode.NRefactory.Location(entityPosition.X, entityPosition.Y);
						Expression expEntity = GetExpressionFromLocation(entityLocation);
						if (null != expEntity) {
							// resolvedEntity comes from candidates built from EntityIdLookUp's
							// keys, so the indexer finds it.
							AddResult(expEntity, rr, repoMemberTree.EntityIdLookUp[resolvedEntity]);
						}
					}
				}
			} while (current.Position != TextFinderMatch.Empty.Position);
		}

		/// <summary>
		/// Resolves the expression once, then accepts the first candidate member or class that the
		/// result IsReferenceTo. When a member does not match, an indexer fix-up may rewrite expr,
		/// and the method retries with the rewritten expression.
		/// </summary>
		private bool TryResolveMatch(List<IEntity> candidates, Point position, ref ExpressionResult expr, out ICSharpCode.SharpDevelop.Dom.ResolveResult rr, out IEntity resolvedEntity)
		{
			// Both outs start null, so a false return leaves them null unless a resolve ran before
			// failing.
			rr = null;
			resolvedEntity = null;
			if (expr.Expression != null) {
				// found expression, try to resolve it:
				rr = ParserService.Resolve(resolver, expr, position.Y, position.X, codeFileName, fileContent);
				var mrr = rr as MemberResolveResult;
				foreach (var candidate in candidates)
				{
					var m = candidate as IMember;
					if (null != m) {
						if ((null != rr) && rr.IsReferenceTo(m)) {
							// resolved something and it IsReferenceTo() to the right entity
							resolvedEntity = m;
							return true;
						} else {
							if (RefactoringService.FixIndexerExpression(expressionFinder, ref expr, mrr)) {
								return TryResolveMatch(candidates, position, ref expr, out rr, out resolvedEntity);
							}
						}
					}
					var cls = candidate as IClass;
					if (null != cls) {
						if ((null != rr) && rr.IsReferenceTo(cls)) {
							// resolved something and it IsReferenceTo() to the right entity
							resolvedEntity = cls;
							return true;
						}
					}
				}
			}

			return false;
		}

		private Dictionary<TextFinder, IEntity> GetEntityReferenceTextFinders()
		{
			// One text finder per tracked entity, each mapped back to the entity it searches for.
			var entityReferenceTextFinders = new Dictionary<TextFinder, IEntity>(repoMemberTree.EntityIdLookUp.Count);
			foreach (var entry in repoMemberTree.EntityIdLookUp)
			{
				var tf = resolver.LanguageProperties.GetFindEntityReferencesTextFinder(entry.Key);
				entityReferenceTextFinders[tf] = entry.Key;
			}
			return entityReferenceTextFinders;
		}

		private void AddResult(Expression mbr, ICSharpCode.SharpDevelop.Dom.ResolveResult mrr, Guid resultEntryId)
		{
			resolveResults.Add(new RepoCodeReference(mrr, mbr, resultEntryId, codeFileName));
			// Adds the reference to the result list and the id to the distinct id set.
			referencedIds[resultEntryId] = resultEntryId;
		}

		/// <summary>
		/// Succeeds only when exactly one member has that name under the parent node and its
		/// declaring type maps back to parentId; otherwise it returns null and the caller resolves
		/// through the resolver.
		/// </summary>
		private MemberResolveResult ResolveMemberFromNode(MemberReferenceExpression mbr, Guid parentId, RepoEntryNode node)
		{
			if (null == node || parentId == Guid.Empty) {
				return null;
			}
			var mems = new List<IMember>();

			if (!node.MemberByNameLookup.TryGetValue(mbr.MemberName, out mems)) {
				return null;
			}

			// Two or more same-named members are treated as ambiguous and left to the resolver.
			if (1 < mems.Count) {
				// error(s): duplicate resource names with same type and/or
				// constant Enum incorrectly redefined
				return null;
			}
			foreach (var mem in mems) {
				// validate parent ID!
				if (repoMemberTree.GetEntryId(mem.DeclaringType) == parentId) {
					return resolver.CreateMemberResolveResult(mem) as MemberResolveResult;
				}
			}
			return null;
		}

		/// <summary>
		/// The id is taken from the resolved member first, then from the resolved type's class.
		/// True is returned only when the id is non-empty and has a tree node. Exceptions are
		/// logged and reported as false.
		/// </summary>
		private bool ValidateResult(ICSharpCode.SharpDevelop.Dom.ResolveResult rr, out Guid id, out RepoEntryNode node)
		{
			id = Guid.Empty;
			node = null;
			try {
				if (null != rr) {
					if (!rr.IsValid) {
						LoggingService.ErrorFormatted("FindRepositoryReferencesVisitor.ValidateResult(): ResolveResult is not valid: {0}", rr);
						return false;
					}
					var mrr = rr as MemberResolveResult;
					// Members whose name is not in the tree are skipped before the id lookup.
					if (mrr != null && IsNameOfInterest(mrr.ResolvedMember.Name)) {
						id = repoMemberTree.GetEntryId(mrr.ResolvedMember);
					}
					if ((id == Guid.Empty) && (null != rr.ResolvedType) && IsNameOfInterest(rr.ResolvedType.Name)) {
						var cls = rr.ResolvedType.GetUnderlyingClass();
						if (null != cls) {
							// TryGetValue leaves id empty when the class is not tracked, which
							// then makes the result invalid.
							repoMemberTree.EntityIdLookUp.TryGetValue(cls, out id);
						} else  {
							LoggingService.ErrorFormatted("FindRepositoryReferencesVisitor.ValidateResult(): ResolveResult is not valid: ResolvedType.Name {0}", rr.ResolvedType.Name);
						}
					}

					if (id != Guid.Empty) {
						repoMemberTree.EntryNodeLookUp.TryGetValue(id, out node);
					}
					if ((id != Guid.Empty) && (null != node)) {
						return true;
					}
				}
			} catch (Exception ex) {
				LoggingService.Error(ex);
			}
			return false;
		}

		/// <summary>
		/// Ensures the resolver is set up at the expression's start. If it is not, it initializes
		/// there and builds the lookup table for the enclosing member. It returns null when the
		/// resolver or expression is null or initialization fails.
		/// </summary>
		private ICSharpCode.SharpDevelop.Dom.ResolveResult ResolveMember(Expression exp)
		{
			if ((resolver != null) && (exp != null)) {
				if (LoggingService.IsTraceEnabled) {
					LoggingService.Trace($"FindRepositoryReferencesVisitor.ResolveMember: Expression: {exp}");
				}
				if (!resolver.Initialized(exp.StartLocation.Line, exp.StartLocation.Column)) {
					LoggingService.Warn("FindRepositoryReferencesVisitor.ResolveMember: Resolver was not initialized.");
					if (!resolver.Initialize(parseInformation, exp.StartLocation.Line, exp.StartLocation.Column)) {
						LoggingService.Error($"FindRepositoryReferencesVisitor.ResolveMember : Failed to initialize resolver for expression : {exp}");
						return null;
					}
					LoggingService.Info("FindRepositoryReferencesVisitor.ResolveMember: Resolver initialized.");
					// Runs the lookup table for the enclosing member, so locals are known even
					// though no declaration visit prepared this position.
					var cm = NRefactoryAstCacheService.GetCallingMemberNode(fullCu, resolver);
					if (null != cm) {
						resolver.RunLookupTableVisitor(cm);
					}
				}
				return resolver.ResolveInternal(exp, ExpressionContext.Default, resolveVisitor);
			}
			return null;
		}
	}
}
