/*
 * Builds the view model for one side of a merge conflict. CreateTextDiffPartVm first picks a
 * constructor for the requested diff type, then applies it to the conflict's left, right or base
 * node and passes the conflict's related attribute along. For structural diffs it also hands over
 * an attribute lookup function chosen by conflict type, which returns either a node's whole
 * attribute set or only the conflicted attribute.
 */
using System;
using System.Collections.Generic;
using Ranorex.Common.Extensions;
using Ranorex.Common.Types;
using Ranorex.Common.Validation;
using Ranorex.Libs.SourceControl.Logic.Merging.TreeMerge;
using Ranorex.Libs.Xml;
using Ranorex.Tools.Implementations.Xml;
using Ranorex.Tools.ViewModels.Interfaces;
using Ranorex.Tools.ViewModels.Interfaces.Factories;

namespace Ranorex.Tools.ViewModels.Implementations.Runtime.Factories
{
   internal class DiffPartVmFactory : IDiffPartVmFactory
   {
      public IDiffPartVm CreateParentChildDiffPartVm()
      {
         throw new NotImplementedException();
      }


      /// <summary>
      /// Mine maps to the left node, Theirs to the right node and Base to the base node. An unknown
      /// type throws before the side is examined, and the Text view model ignores the attribute
      /// argument.
      /// </summary>
      public IDiffPartVm CreateTextDiffPartVm( DiffSide diffSide, MergeConflict<XmlNode> conflict, AbsoluteFilePath filePath,
         DiffType type = DiffType.Text )
      {
         Func<Node<XmlNode>, AttributeMergeConflict, IDiffPartVm> createMethod;
         switch ( type )
         {
            case DiffType.Text:
               createMethod =
                  ( n, amc ) => new TextDiffPartVm( n, filePath );
               break;
            case DiffType.Tree:
               createMethod =
                  ( n, amc ) => new TreeDiffPartViewModel( n, conflict.RelatedAttribute.ToOpt(), filePath );
               break;
            case DiffType.Structural:
               createMethod =
                   ( n, amc ) => new StructuredDiffPartVm( n, amc, filePath, GetFunctionForAttrRetrieval( conflict ) );
               break;
            default:
               throw new NotImplementedException( $"{type} not implemented." );
         }

         switch ( diffSide )
         {
            case DiffSide.Mine:
               return createMethod( conflict.RelatedLeftNode, conflict.RelatedAttribute );

            case DiffSide.Theirs:
               return createMethod( conflict.RelatedRightNode, conflict.RelatedAttribute );

            case DiffSide.Base:
               return createMethod( conflict.RelatedBaseNode, conflict.RelatedAttribute );

            default:
               throw new NotImplementedException( $"{diffSide} not implemented." );
         }
      }

      /// <summary>
      /// For AttributeModifyModify conflicts, the only type in the list, this returns
      /// GetAttributeFromNode, which yields every attribute of the node. Every other type gets
      /// GetAttributeFromNodeByConflictedAttr, which is limited to the conflicted attribute.
      /// </summary>
      private static Func<Node<XmlNode>, AttributeMergeConflict, IReadOnlyDictionary<string, string>> GetFunctionForAttrRetrieval(
        MergeConflict<XmlNode> conflict )
      {
         var conflcitsToBeHandled = new List<ConflictType>
         {
            ConflictType.AttributeModifyModify,
            // When adding new conflict types that should only display attributes that are conflicted, the add them above
         };

         Func<Node<XmlNode>, AttributeMergeConflict, IReadOnlyDictionary<string, string>> method =
             GetAttributeFromNodeByConflictedAttr;
         if ( conflcitsToBeHandled.Contains( conflict.Type ) )
         {
            method = GetAttributeFromNode;
         }

         return method;
      }

      /// <summary>
      /// Yields at most one entry. For example, a conflict on attribute "id" and a node without
      /// that attribute give {"id": null}, and a null amc gives an empty dictionary.
      /// </summary>
      private static IReadOnlyDictionary<string, string> GetAttributeFromNodeByConflictedAttr(
        Node<XmlNode> node, AttributeMergeConflict amc )
      {
         var dictionary = new Dictionary<string, string>();
         if ( amc != null )
         {
            dictionary.Add( amc.Name, node.Attributes.ContainsKey( amc.Name ) ? node.Attributes[amc.Name] : null );
         }

         return dictionary;
      }

      /// <summary>
      /// The second parameter is unused; it lets this method fit the same delegate type as the
      /// other lookup.
      /// </summary>
      private static IReadOnlyDictionary<string, string> GetAttributeFromNode(
        Node<XmlNode> node, AttributeMergeConflict a )
      {
         return node.Attributes;
      }
   }
}
