/*
 * Performs a three-way merge of blob store files keyed by Guid and writes the result to a new
 * store. It opens base, mine and theirs read-only and records which stores hold each Guid as a
 * flag combination. It then drops the Guids that base has but mine or theirs lack, and copies the
 * rest into the target. Blob contents are never compared; only presence decides. The finally block
 * ends updates on, and disposes, each store that was opened.
 */
namespace Ranorex.Core.Blob
{
  using System;
  using System.Collections.Generic;
  using System.Diagnostics;
  using System.IO;
  using NLog;
  using Ranorex;

  public class BlobMerge
  {
    /// <summary>
    /// The values are powers of two, so each combination of stores is a distinct value.
    /// </summary>
    [Flags]
    enum BlobCopySource
    {
      Base = 1,
      Mine = 2,
      Theirs = 4
    }


    public static void MergeBlobs(string baseFile, string theirFile, string myFile, string targetFile, bool overwrite)
    {
      if(!File.Exists(baseFile))
      {
        throw new  RanorexException("Base source file '" + baseFile + "' does not exist.");
      }
      if(!File.Exists(theirFile))
      {
        throw new RanorexException("Theirs source file '" + theirFile + "' does not exist.");
      }
      if(!File.Exists(myFile))
      {
        throw new Ranorex.RanorexException("Mine source file'" + myFile + "' does not exist.");
      }
      // File.Delete does not throw when the target is absent, so overwrite also works for new
      // targets.
      if(overwrite)
      {
        // delete target file if overwrite is requested
        File.Delete(targetFile);
      }
      else
      {
        if(File.Exists(targetFile))
        {
          throw new RanorexException("One of the merge target files already exist.");
        }
      }

      Stopwatch sw = Stopwatch.StartNew();
      BlobStore baseStore = null;
      BlobStore theirStore = null;
      BlobStore myStore = null;
      BlobStore copyStore = null;

      try
      {
        // The sources were checked to exist above; only the target store may be created here.
        baseStore = new BlobStore(baseFile, createIfNotFound : false);
        myStore = new BlobStore(myFile, createIfNotFound : false);
        theirStore = new BlobStore(theirFile, createIfNotFound : false);
        copyStore = new BlobStore(targetFile, createIfNotFound : true);

        baseStore.BeginUpdate(readOnly : true);
        myStore.BeginUpdate(readOnly : true);
        theirStore.BeginUpdate(readOnly : true);

        // Each Guid maps to the OR of the stores that hold it, built by CollectGuids.
        Dictionary<Guid, BlobCopySource> targetSet = new Dictionary<Guid, BlobCopySource>();
        CollectGuids(targetSet, baseStore, BlobCopySource.Base );
        CollectGuids(targetSet, theirStore, BlobCopySource.Theirs);
        CollectGuids(targetSet, myStore, BlobCopySource.Mine);

        // remove all Guids from copy if they are equal to baseStore or more than one store may defines them already equal (merge conflict resolution)
        List<Guid> removeSet = new List<Guid>();
        foreach (var kvp in targetSet)
        {
          switch(kvp.Value)
          {
          // These cases mean mine, theirs or both removed the Guid since base, so it is not
          // copied. Guids in all three, mine only, theirs only, or mine and theirs remain.
          case BlobCopySource.Base:
          case BlobCopySource.Base | BlobCopySource.Theirs:
          case BlobCopySource.Base | BlobCopySource.Mine:
            removeSet.Add(kvp.Key);
            break;
          }
        }
        long guidGetTime = sw.ElapsedMilliseconds;
        sw.Reset();
        // The lambda delays building the message until debug logging is enabled.
        logger.Debug(() => "Getting " + targetSet.Count + " guids took " + guidGetTime + "ms.");
        for(int i = 0; i < removeSet.Count; i++)
        {
          // remove all guids that need not be copied
          targetSet.Remove(removeSet[i]);
        }

        //Now start copying all missing Guids
        copyStore.BeginUpdate(readOnly : false);
        foreach (var pair in targetSet)
        {
          Guid guid = pair.Key;
          BlobCopySource src = pair.Value;
          // Base is used only for Guids present in all three stores; for a Guid in mine and
          // theirs, mine's blob is taken.
          if((src & BlobCopySource.Base) > 0)
          {
            copyStore.Put(guid, baseStore.Get(guid));
          }
          else if((src & BlobCopySource.Mine) > 0)
          {
            copyStore.Put(guid, myStore.Get(guid));
          }
          else if((src & BlobCopySource.Theirs) > 0)
          {
            copyStore.Put(guid, theirStore.Get(guid));
          }
        }
        long copyTime = sw.ElapsedMilliseconds;
        logger.Debug(()=> "Copying " + targetSet.Count + " guids took " + copyTime + "ms.");
      }
      finally
      {
        if(copyStore != null)
        {
          copyStore.EndUpdate();
          copyStore.Dispose();
        }
        if(baseStore != null)
        {
          baseStore.EndUpdate();
          baseStore.Dispose();
        }
        if(myStore != null)
        {
          myStore.EndUpdate();
          myStore.Dispose();
        }
        if(theirStore != null)
        {
          theirStore.EndUpdate();
          theirStore.Dispose();
        }
      }
    }

    /// <summary>
    /// ORs src into the entry of each Guid in blob. After all three calls, a Guid found in base and
    /// mine holds Base | Mine.
    /// </summary>
    static void CollectGuids(Dictionary<Guid, BlobCopySource> guids, BlobStore blob, BlobCopySource src)
    {
      foreach (var guid in blob.GetAllGuids())
      {
        BlobCopySource val;
        if(guids.TryGetValue(guid, out val)) // guid already found in another store
          guids[guid] = val | src;
        else
          guids[guid] = src;
      }
    }

    static readonly Logger logger = LogManager.GetCurrentClassLogger();
  }
}
