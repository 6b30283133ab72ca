/*
 * Classifies a merge tree node into a ConflictedNodeTypeCategory. The name of the node's root
 * element selects a rule table for test suite documents, repositories or project files. Each table
 * is an ordered list of predicate and category pairs, and the first predicate that accepts the
 * node decides the category. Nodes whose root matches no table, or that no rule accepts, fall back
 * to Unknown. The tables are static, shared, and built once when the class is first used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Ranorex.Common.Validation;
using Ranorex.Libs.SourceControl.Logic.Merging.TreeMerge;
using Ranorex.Libs.Xml;
using Ranorex.Tools.Logic.Extensions;

namespace Ranorex.Tools.ViewModels.Implementations.Runtime.Utils
{
   internal static class NodeTypeConverter
   {
      #region Methods

      /// <summary>
      /// For example, a node named "td" under a "testsuitedoc" root returns Ts_SimpleDatasource,
      /// while the same node under a "project" root returns Unknown because that table is empty.
      /// </summary>
      public static ConflictedNodeTypeCategory GetNodeTypeCategory( this Node<XmlNode> node )
      {
         node.CheckNotNull( "node" );

         // Order matters here: FirstOrDefault stops at the first accepting entry, so earlier rules
         // win when several match. A null tuple means that no rule accepted the node.
         var t =
            GetMap( node ).FirstOrDefault(
               tpl => tpl.Item1( node ) );
         if ( t != null )
         {
            return t.Item2;
         }

         return ConflictedNodeTypeCategory.Unknown;
      }

      private static List<Tuple<Func<Node<XmlNode>, bool>, ConflictedNodeTypeCategory>> GetMap( Node<XmlNode> node )
      {
         // Only the root's name is checked, so every node in one document uses the same table.
         Node<XmlNode> rootNode = node.GetRootNode();

         // This is the default for unknown roots: an empty list, which makes every lookup return
         // Unknown.
         List<Tuple<Func<Node<XmlNode>, bool>, ConflictedNodeTypeCategory>> map = new List<Tuple<Func<Node<XmlNode>, bool>, ConflictedNodeTypeCategory>>();
         // Names are compared exactly and case-sensitively. At most one of these checks can match,
         // so their order does not change the result.
         if ( rootNode.Name == "testsuitedoc" )
         {
            map = TestSuiteNameTypeMap;
         }

         if ( rootNode.Name == "repository" )
         {
            map = RepoNameTypeMap;
         }

         if ( rootNode.Name == "project" )
         {
            map = CsprojNameTypeMap;
         }

         return map;
      }

      ///// <summary>
      ///// Bracket function for defining tuples inside the enumeration.
      ///// </summary>
      private static Tuple<Func<Node<XmlNode>, bool>, ConflictedNodeTypeCategory> CreateTuple(
          Func<Node<XmlNode>, bool> f, ConflictedNodeTypeCategory ntc )
      {
         // Its typed parameter lets the lambdas in the initialisers convert to Func, a type that
         // Tuple.Create alone could not infer from a lambda.
         return Tuple.Create( f, ntc );
      }

      #endregion

      #region Static

      /// <summary>
      /// Matching is by exact element name only, and many names share a category: "table", "tr",
      /// "th" and "td" all map to Ts_SimpleDatasource, while "DataSource" and "datasources" are
      /// separate entries that both map to Ts_Datasource.
      /// </summary>
      private static readonly List<Tuple<Func<Node<XmlNode>, bool>, ConflictedNodeTypeCategory>> TestSuiteNameTypeMap = new List
          <Tuple<Func<Node<XmlNode>, bool>, ConflictedNodeTypeCategory>>
         {
            CreateTuple( n => n.Name == "testsuite", ConflictedNodeTypeCategory.Ts_TestSuite ),
            CreateTuple( n => n.Name == "childhierarchy", ConflictedNodeTypeCategory.Ts_ChildHierarchy ),
            CreateTuple( n => n.Name == "testcase", ConflictedNodeTypeCategory.Ts_TestCase ),
            CreateTuple( n => n.Name == "description", ConflictedNodeTypeCategory.Ts_TestCaseDescription ),
            CreateTuple( n => n.Name == "conditiongroup", ConflictedNodeTypeCategory.Ts_Condition ),
            CreateTuple( n => n.Name == "smartfoldernode", ConflictedNodeTypeCategory.Ts_SmartFolder ),
            CreateTuple( n => n.Name == "testmodule", ConflictedNodeTypeCategory.Ts_TestModule ),
            CreateTuple( n => n.Name == "datavaluesource", ConflictedNodeTypeCategory.Ts_Datasource ),
            CreateTuple( n => n.Name == "simplevaluesource", ConflictedNodeTypeCategory.Ts_Datasource ),
            CreateTuple( n => n.Name == "rightvalue", ConflictedNodeTypeCategory.Ts_Datasource ),
            CreateTuple( n => n.Name == "databinding", ConflictedNodeTypeCategory.Ts_Datasource ),
            CreateTuple( n => n.Name == "DataSource", ConflictedNodeTypeCategory.Ts_Datasource ),
            CreateTuple( n => n.Name == "datasources", ConflictedNodeTypeCategory.Ts_Datasource ),
            CreateTuple( n => n.Name == "table", ConflictedNodeTypeCategory.Ts_SimpleDatasource ),
            CreateTuple( n => n.Name == "tr", ConflictedNodeTypeCategory.Ts_SimpleDatasource ),
            CreateTuple( n => n.Name == "th", ConflictedNodeTypeCategory.Ts_SimpleDatasource ),
            CreateTuple( n => n.Name == "td", ConflictedNodeTypeCategory.Ts_SimpleDatasource ),
            CreateTuple( n => n.Name == "columnname", ConflictedNodeTypeCategory.Ts_Datasource ),
            CreateTuple( n => n.Name == "maskedcolumns", ConflictedNodeTypeCategory.Ts_Datasource ),
            CreateTuple( n => n.Name == "column", ConflictedNodeTypeCategory.Ts_Datasource ),
            CreateTuple( n => n.Name == "lastknowncolumns", ConflictedNodeTypeCategory.Ts_Datasource ),
            CreateTuple( n => n.Name == "query", ConflictedNodeTypeCategory.Ts_Datasource ),
            CreateTuple( n => n.Name == "var", ConflictedNodeTypeCategory.Ts_Parameter ),
            CreateTuple( n => n.Name == "testsuitehierarchy", ConflictedNodeTypeCategory.Ts_TestSuiteHierarchy )
         };

      /// <summary>
      /// The literal name check comes first, then the rooted folder test, then the simple folder
      /// test, so a node accepted by more than one takes the earliest category.
      /// </summary>
      private static readonly List<Tuple<Func<Node<XmlNode>, bool>, ConflictedNodeTypeCategory>> RepoNameTypeMap = new List
          <Tuple<Func<Node<XmlNode>, bool>, ConflictedNodeTypeCategory>>
         {
            CreateTuple( n => n.Name == "appfolder", ConflictedNodeTypeCategory.Repo_AppFolder ),
            CreateTuple( n => n.IsRootedRepoFolder(), ConflictedNodeTypeCategory.Repo_RootedFolder ),
            CreateTuple( n => n.IsSimpleRepoFolder(), ConflictedNodeTypeCategory.Repo_SimpleFolder ),
         };

      /// <summary>
      /// This table is empty, so nodes in documents with a "project" root always resolve to
      /// Unknown.
      /// </summary>
      private static readonly List<Tuple<Func<Node<XmlNode>, bool>, ConflictedNodeTypeCategory>> CsprojNameTypeMap = new List
          <Tuple<Func<Node<XmlNode>, bool>, ConflictedNodeTypeCategory>>
         {
            };
      #endregion
   }
}
