/*
 * Finds properties marked with repository item or repository image attributes, and turns each one
 * into a CodeItemInfo that holds the property symbol and a DocId built from its declaring file and
 * the attribute's GUID. The per-file methods first wait for the document through GetDocumentAsync,
 * then collect the properties declared in it. The referenced methods scan every document of the
 * current solution in parallel for member accesses that bind to such properties. Both paths run
 * ProcessDocumentAsync with a symbol selector and an attribute predicate, drop symbols without an
 * id, and return a HashSet, so entries that are equal under CodeItemInfo equality appear once.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.Extensions.Logging;
using Ranorex.Rox.Plugin.Roslyn;
using Microsoft.CodeAnalysis.CSharp.Syntax;

namespace Ranorex.Cody.Core.Roslyn;

public sealed class CSharpWorkspace : Ranorex.Rox.Plugin.Roslyn.IWorkspace
{
    readonly Microsoft.Extensions.Logging.ILogger<OmniSharp.RoxLog> logger;
    readonly OmniSharp.OmniSharpWorkspace workspace;

    public CSharpWorkspace(Microsoft.Extensions.Logging.ILoggerFactory loggerFactory, OmniSharp.OmniSharpWorkspace workspace)
    {
        logger = loggerFactory.CreateLogger<OmniSharp.RoxLog>();
        this.workspace = workspace;
    }

    public async Task<ISet<CodeItemInfo>> GetRepoItemCodeItemsAsync(string repoCodeFilePath)
    {
    	var d = await GetDocumentAsync(repoCodeFilePath);
    	return await GetItemsAsync(d, IsRepoItem);
    }

    public async Task<ISet<CodeItemInfo>> GetScreenshotCodeItemsAsync(string repoCodeFilePath)
    {
    	var d = await GetDocumentAsync(repoCodeFilePath);
    	return await GetItemsAsync(d, IsScreenshotItem);
    }

    /// <summary>
    /// Takes no path, so it skips the retry lookup and scans whatever documents the current
    /// solution holds at call time.
    /// </summary>
    public Task<ISet<CodeItemInfo>> GetReferencedRepoItemsAsync()
    {
		return GetReferencedItemsAsync(IsRepoItem);
    }

    public Task<ISet<CodeItemInfo>> GetReferencedSceenshotItemsAsync()
    {
		return GetReferencedItemsAsync(IsScreenshotItem);
    }

    /// <summary>
    /// Compares only the attribute class's simple name, with or without the Attribute suffix, so
    /// the namespace is never checked; a null AttributeClass gives a null name and matches nothing.
    /// </summary>
    private static bool IsRepoItem(AttributeData d)
    {
		var name = d.AttributeClass?.Name;
		return name == "RepositoryItemInfoAttribute" || name == "RepositoryItemInfo" ||
			name == "RepositoryItemAttribute" || name == "RepositoryItem" ||
			name == "RepositoryFolderAttribute" || name == "RepositoryFolder";
    }

    private static bool IsScreenshotItem(AttributeData d)
    {
		var name = d.AttributeClass?.Name;
		return name == "RepositoryImageAttribute" || name == "RepositoryImage";
    }
    
    private async Task<ISet<CodeItemInfo>> GetItemsAsync(Document doc, Func<AttributeData, bool> isRanorexItem)
    {
    	var processed = await ProcessDocumentAsync(doc, GetDeclaredPropertySymbols, isRanorexItem);
    	return new HashSet<CodeItemInfo>(processed);
    }

    private async Task<ISet<CodeItemInfo>> GetReferencedItemsAsync(Func<AttributeData, bool> isRanorexItem)
    {
		// Snapshots the documents of all projects and starts one ProcessDocumentAsync per document
		// through PLINQ. It awaits them together and flattens the per-document lists, where a
		// property used in several places gives one entry per access until the set merges equal
		// ones.
		var items = (await Task.WhenAll(
			workspace.CurrentSolution.Projects
				.SelectMany(p => p.Documents)
				.ToList()
				.AsParallel()
				.Select(d => ProcessDocumentAsync(d, GetAccessedPropertySymbols, isRanorexItem))))
			    .SelectMany(r => r);

		return new HashSet<CodeItemInfo>(items);
    }
    
    /// <summary>
    /// Loads the semantic model and syntax root, hands every descendant node to the selector, and
    /// keeps only symbols whose matching attribute yields an id.
    /// </summary>
    static async Task<IList<CodeItemInfo>> ProcessDocumentAsync(
    	Document doc,
    	Func<SemanticModel, IEnumerable<SyntaxNode>, IEnumerable<IPropertySymbol>> getPropertySymbols,
    	Func<AttributeData, bool> isRanorexItemProperty)
    {
        var model = await doc.GetSemanticModelAsync();
        var root = await doc.GetSyntaxRootAsync();

        return getPropertySymbols(model, root.DescendantNodes())
	        .Select(s => new Ranorex.Rox.Plugin.Roslyn.CodeItemInfo(s, GetRepoItemId(s, isRanorexItemProperty)))
	        .Where(ps => ps.RanorexId != null)
	        .ToList();
    }

    /// <summary>
    /// Returns null for a null symbol, when no attribute matches, when no string value is found, or
    /// when the property has no source declaration. SingleOrDefault throws if two matching
    /// attributes sit on one property, and Guid.Parse throws when the value is not a GUID.
    /// </summary>
    static Ranorex.Rox.Shared.Protocol.DocId GetRepoItemId(IPropertySymbol propSymbol, Func<AttributeData, bool> isRanorexItem)
    {
	    var attribute = propSymbol?.GetAttributes()
		    .SingleOrDefault(a => isRanorexItem(a));

	    if (attribute != null)
	    {
		    string stringValue = null;
		    // RepositoryItemInfo stores the identifier in the first constructor arg
		    if (attribute.ConstructorArguments.Length > 0)
		    {
			    stringValue = attribute.ConstructorArguments[0].Value?.ToString();
		    }
		    else if (attribute.ApplicationSyntaxReference?.GetSyntax() is AttributeSyntax attributeSyntax)
		    {
			    var constructorArg = attributeSyntax.ArgumentList?.Arguments.FirstOrDefault()?.Expression;
			    if (constructorArg is LiteralExpressionSyntax literalExp && literalExp.IsKind(SyntaxKind.StringLiteralExpression))
			    {
				    stringValue = literalExp.Token.ValueText;
			    }
		    }

		    if (stringValue != null && propSymbol.DeclaringSyntaxReferences.Length > 0)
		    {
			    return new Ranorex.Rox.Shared.Protocol.DocId(propSymbol.DeclaringSyntaxReferences.First().SyntaxTree.FilePath, Guid.Parse(stringValue));
		    }
	    }

	    return null;
    }

    /// <summary>
    /// Tries up to 10 times with 2000 ms between attempts and no wait after the last, so a document
    /// that never appears fails after nine delays (about 18 seconds plus lookup time) with
    /// InvalidOperationException.
    /// </summary>
    async Task<Document> GetDocumentAsync(string codeFilePath)
    {
        var maxRetries = 10;
        var delayMs = 2000;

        var attempt = 0;
        while (attempt < maxRetries)
        {
            var doc = await workspace.GetDocumentFromFullProjectModelAsync(codeFilePath);
            if (doc != null)
            {
	            // Ignore transient documents.
	            // Because those could be file path collisions.
                var sln = GetSolutionExcludingTransientDocuments(workspace.CurrentSolution);
                var documents = sln.Projects.SelectMany(p => p.Documents).ToList();
                // Re-resolves the path case-insensitively in the filtered solution; if only a
                // transient document matched, doc becomes null and the loop tries again.
                doc = documents.FirstOrDefault(d => d.FilePath.Equals(codeFilePath, System.StringComparison.OrdinalIgnoreCase));

                logger.LogDebug($"Found document '{codeFilePath}' in solution with {documents.Count} documents.");
                
                if (doc != null)
                    return doc;
            }

            if (attempt < maxRetries - 1)
            {
                logger.LogInformation($"Document '{codeFilePath}' not ready yet (attempt {attempt + 1}/{maxRetries}), retrying in {delayMs}ms...");
                await Task.Delay(delayMs);
            }

            attempt++;
        }

        throw new InvalidOperationException($"Failed to process document '{codeFilePath}'. " +
            $"Either the document does not exist or the code analyzer workspace is not fully initialized yet. " +
            $"Retry the operation in a few moments.");
    }

    /// <summary>
    /// Solution is immutable, so each RemoveDocument returns a new solution; the workspace's
    /// CurrentSolution stays unchanged, and input can be enumerated while result shrinks.
    /// </summary>
    Solution GetSolutionExcludingTransientDocuments(Solution input)
    {
        var result = input;
        foreach (var d in input.Projects.SelectMany(p => p.Documents))
        {
            if (workspace.BufferManager.IsTransientDocument(d.Id))
                result = result.RemoveDocument(d.Id);
        }

        return result;
    }

	internal static IEnumerable<IPropertySymbol> GetDeclaredPropertySymbols(SemanticModel model, IEnumerable<SyntaxNode> documentNodes) =>
		documentNodes.OfType<PropertyDeclarationSyntax>()
			.Select(pds => model.GetDeclaredSymbol(pds));

	/// <summary>
	/// Binds each dotted member access such as obj.Prop and keeps those that resolve to a property;
	/// accesses that do not resolve give a null symbol and are filtered out.
	/// </summary>
	internal static IEnumerable<IPropertySymbol> GetAccessedPropertySymbols(SemanticModel model, IEnumerable<SyntaxNode> docNodes) =>
		docNodes.OfType<MemberAccessExpressionSyntax>()
			.Select(ma => model.GetSymbolInfo(ma))
			.Select(si => si.Symbol as IPropertySymbol)
			.Where(s => s != null);
}
