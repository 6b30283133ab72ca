using System;
using Ranorex.Core.Repository;

namespace Ranorex.Core.Repository
{
  /// <summary>
  /// Delegate for <see cref="RepoItemInfo.ResolveExternalEntriesEvent"/>
  /// </summary>
  public delegate void FileNameResolveEventHandler ( object sender, FileNameResolveEventArgs e );
}
