/*
 * Describes a repository tree entry with robust and absolute paths, a Guid id, its data provider
 * and parent folder, and a live element set directly or through UpdateLiveElement.
 */
using System;

namespace Ranorex.Core.Repository
{
  internal interface IRepositoryEntry
  {
    RxPath RobustPath { get; set; }

    RxPath AbsolutePath { get; set; }

    string FullName { get; }

    Guid Id { get; }

    Ranorex.Core.Data.IDataProvider DataProvider { get; }

    IRepositoryFolder ParentFolder { get; }

    Element LiveElement { get; set; }

    IRepositoryFolder GetBestRootedParentFolderOrSelf();
    void UpdateLiveElement(Element liveElement);
  }
}
