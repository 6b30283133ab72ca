/*
 * Answers whether a child may be inserted at an index, or whether an index or a child is allowed,
 * each as a result object.
 */
using System;
using System.Net.Cache;

namespace Ranorex.Core.Testing.Interfaces
{
  internal interface IAllowedChildStrategy
  {
    IChildAllowedResult IsInsertChildAllowed ( TestSuiteEntry child, Int32 index );

    IChildAllowedResult IsChildAllowed ( Int32 index );

    IChildAllowedResult IsChildAllowed ( TestSuiteEntry child );
  }
}
