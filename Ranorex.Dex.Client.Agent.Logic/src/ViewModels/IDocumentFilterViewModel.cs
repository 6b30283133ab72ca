/*
 * Filter page contract that pairs a time span and a maximum saving size with an index into a list
 * of display labels for time ranges.
 */
using Ranorex.Dex.Client.ViewModels;
using System;
using System.Collections.Generic;
namespace Ranorex.Dex.Client.Agent.Logic.ViewModels
{
    public interface IDocumentFilterViewModel : ICanGoNext
    {
        System.TimeSpan FilterTime { get; set; }
        int MaxSavingSize { get; set; }
        int SelectedTimeRangeIndex { get; set; }
        List<string> DisplayTimeRanges { get; }
    }
}
