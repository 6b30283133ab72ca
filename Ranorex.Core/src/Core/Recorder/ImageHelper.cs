/*
 * Collects the image features that code generation needs, one named entry per screenshot reference
 * found in the record items. EnsureImageFeaturesCreated walks the top-level items and goes down
 * recursively into nested user-code items. AddImageFeature builds each name from the bound
 * repository entry's name and the screenshot name, and adds a counter when the same name comes up
 * again. The results live in the two shared fields, and later calls return early while both are
 * set.
 */
using System;
using System.Collections.Generic;
using Ranorex.Common.Validation;

namespace Ranorex.Core.Recorder;

internal class ImageHelper
{
  /// <summary>
  /// Each entry holds, in this order: feature name, owner, repository entry, screenshot name and
  /// the ImageSearchProperties.
  /// </summary>
  internal List<Object[]> imageFeatures;
  internal Dictionary<ElementRecordItem, string> recordItemToFeatureName;

  /// <summary>
  /// Create image features for line generation
  /// </summary>
  public void EnsureImageFeaturesCreated(IEnumerable<RecordItem> effectiveRecordItems)
  {
    // Results are built only once, so a later call with different items still returns the first
    // set.
    if (imageFeatures != null && recordItemToFeatureName != null) 
        return;
    
      imageFeatures = new List<Object[]>();
      
      recordItemToFeatureName = new Dictionary<ElementRecordItem, string>();
      // Counts how often each base name has been used; one map is shared through the whole
      // recursive walk, so repeats across nested items are numbered too.
      var repoImgRefCntMap = new Dictionary<string, int>();
      
      foreach (var ri in effectiveRecordItems)
      {
        if (ri is UserCodeRecordItem userRecorditem)
        {
          EnsureImageFeatureCreatedForUserRecordItem(repoImgRefCntMap, userRecorditem);
        }
        else if (ri is ElementRecordItem elementRecordItem)
        {
          EnsureImageFeatureCreatedForRecordItem(repoImgRefCntMap, elementRecordItem);
        }
      }
  }

  /// <summary>
  /// Create image features for user record items
  /// </summary>
  private void EnsureImageFeatureCreatedForUserRecordItem(Dictionary<string, int> repoImgRefCntMap,
      UserCodeRecordItem userRi)
  {
    userRi.CheckNotNull(nameof(userRi));
    
    // An item with nested items is searched only through them; its own ImageBasedLocations count
    // only when it has no nested items.
    if (userRi.InternalRecordItems.Count > 0)
    {
      foreach (var ri in userRi.InternalRecordItems)
      {
        if (ri is UserCodeRecordItem userCodeRecordItem)
        {
          EnsureImageFeatureCreatedForUserRecordItem(repoImgRefCntMap, userCodeRecordItem);
        }
        else if (ri is ElementRecordItem elementRecordItem)
        {
          EnsureImageFeatureCreatedForRecordItem(repoImgRefCntMap, elementRecordItem);
        }
      }
    }
    else if (userRi.ImageBasedLocations.Count > 0)
    {
      foreach (var imgBasedLocation in userRi.ImageBasedLocations)
        AddImageFeature(repoImgRefCntMap, imgBasedLocation.Location);
    }
  }

  /// <summary>
  /// Create image features for recorder items
  /// </summary>
  private void EnsureImageFeatureCreatedForRecordItem(Dictionary<string, int> repoImgRefCntMap, ElementRecordItem ri)
  {
    // Create additional image features only if needed
    if (ri is ValidationRecordItem { Action: not ValidationAction.CompareImage and not ValidationAction.ContainsImage })
      return;

    ImageSearchProperties imageBasedLocation = ri.ImageBasedLocation;
    AddImageFeature(repoImgRefCntMap, imageBasedLocation);
  }

  private void AddImageFeature(IDictionary<string, int> repoImgRefCntMap, ImageSearchProperties imageBasedLocation)
  {
    // Only ImageSearchProperties that reference a screenshot get a feature
    if (imageBasedLocation.ScreenshotName != null)
    {
      IBindToRepository bindRefs = imageBasedLocation.Owner;
      var entry = bindRefs.BindToRepository();
      // Owners that don't bind to a repository entry get no feature and no name.
      if (entry == null)
        return;
      
      var imageFeatureName = entry.Name + "_" + imageBasedLocation.ScreenshotName;
      if (repoImgRefCntMap.TryGetValue(imageFeatureName, out int refCnt) == false)
        refCnt = 0;

      // Example: the second use of "Repo_Shot" stores 2 and yields "Repo_Shot_2", while the first
      // use keeps the plain name.
      repoImgRefCntMap[imageFeatureName] = ++refCnt;

      if (refCnt > 1)
        imageFeatureName += "_" + refCnt;

      // The chosen name is also stored on the search properties themselves.
      imageBasedLocation.CodeGenPropertyName = imageFeatureName;
      imageFeatures.Add([imageFeatureName, bindRefs, entry, imageBasedLocation.ScreenshotName, imageBasedLocation]);
      
      if (bindRefs is ElementRecordItem elementRecordItem)
        recordItemToFeatureName[elementRecordItem] = imageFeatureName;
    }
  }
}
