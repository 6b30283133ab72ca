using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Ranorex.Core.Controls;
using Ranorex.Core.Recorder;
using Ranorex.Core.Recorder.PostProcessor;
using Ranorex.Core.Repository;

namespace Ranorex.Core.Recorder.PostProcessor
{
  internal class ProcessWebSelectClicks
  {
    readonly Func<RecordTable> getTable;

    public ProcessWebSelectClicks(Func<RecordTable> getTable)
    {
      this.getTable = getTable;
    }

    #region WebSelect post-processing

    // A sequence of mouse clicks like
    // 
    // mouse-left-click on web element X (a select tag)
    // mouse-wheel-rotate (0..n times)
    // mouse-left-click on web element Y (a container with caption "dropdown" or "selectbox", or the child of one)
    // 
    // indicates the setting of a value for X, so the whole sequence is replaced by a single SetValueRecordItem
    // that sets the tagvalue attribute of X.
    //
    // The final value might not be known yet when the sequence is processed. Hence during live recording
    // a later callback updates the cached tagvalue of X.
    //
    // Additionally, the repository item created for Y is removed again if no other recorded item depends on it.

    private static readonly object WebSelectClickLiveProcessed = new object();

    internal class WebSelectValueTask
    {
      public ElementInfo SelectTagInfo;
      public int RetryCnt;
      public string OrigValueText;
    }

    public void Apply(PostProcessState state)
    {
      // We detect a sequence start point with surely at least two LeftClicks (start and end)
      var wscStart = -1; // Number of wheel items between the start and end clicks
      RecordItem[] items;
      MouseRecordItem m0 = null, m1 = null;

      for(int t = 0; t < 64; t++)
      {
        items = state.LA(t + 2);
        if (items == null) continue;

        m0 = items[0] as MouseRecordItem;

        var wheels = true;
        for(int k =     1; k <     t + 1; k++)
          wheels &= items     [k] is MouseWheelRecordItem;

        m1 = items[t + 1] as MouseRecordItem;

        if ((m0 != null) && (m1 != null) && wheels)
        {
          wscStart = t;
          break;
        }
      }

      if (wscStart < 0)
        return;

      items = state.LA(2 + wscStart);

      m0 = items[  0] as MouseRecordItem; // LeftClick on X, start   of sequence     
      m1 = items[  items.Length - 1] as MouseRecordItem; // LeftClick on Y, release of sequence

      if ((m0 != null) && (m1 != null) && (m0.Button == MouseButtons.Left) && (m0.Action == MouseAction.Click) && (m1.Button == MouseButtons.Left) && (m1.Action == MouseAction.Click)
          && (m0.Info != null) && (m1.Info != null) && (m0.Info.Id != m1.Info.Id) // by definition of sequence (spans at least two distinct elements)
          && (m0.Info.Element.HasCapability("selecttag")))  // the sequence must start on a select
      {
        Element selectWrapper = null;

        if (m1.Info.Element.Role == Role.Container)
          selectWrapper = m1.Info.Element;
        else if ((m1.Info.Parent != null) && (m1.Info.Parent.Element.Role == Role.Container))
          selectWrapper = m1.Info.Parent.Element;

        if (selectWrapper != null)
        {
          string selectWrapperCaption = selectWrapper.GetAttributeValueText("caption");
          if ((selectWrapperCaption == "dropdown") || (selectWrapperCaption == "selectbox"))
          {
            // The sequence closed a select box: replace it by a SetValue operation

            SetValueRecordItem wsc = new SetValueRecordItem(Duration.Zero, m0.Info, "TagValue", m0.Info.Element.GetAttributeValueText("tagvalue"), "", m0.Owner);

            wsc.BindToRepository();

            var task = new WebSelectValueTask
            {
              SelectTagInfo = m0.Info,
              RetryCnt = 0,
              OrigValueText = m0.Info.Element.GetAttributeValueText("tagvalue")
            };

            // Optimize away wrapper, or prune tree to depth 1
            RepositoryEntry wrapperRItem = m1.BindToRepository();

            if ((wrapperRItem != null) && (wrapperRItem.IsNew))
            {
              var noOtherButSelfDependsPerformedOperation = true;
              var noOtherButRootlessChildDependsPerformedOperation = true; // rootless child is inside the open dropdown, we only care the wrapper has no alien child

              var table = getTable();
              foreach (var item in table.RecordedItems)
              {
                var ire = item as ElementRecordItem;

                if (ire == null)
                  continue;

                if (m1 == ire)
                  continue;

                if ((ire.BindToRepository().Id == wrapperRItem.Id) ||
                    (ire.BindToRepository().GetBestRootedParentFolderOrSelf().Id == wrapperRItem.Id))
                {
                  noOtherButSelfDependsPerformedOperation = false;
                  break;
                }
              }

              foreach (var item in table.RecordedItems)
              {
                var ire = item as ElementRecordItem;

                if (ire == null)
                  continue;

                if (m1 == ire)
                  continue;

                if ((ire.BindToRepository().GetBestRootedParentFolderOrSelf().Id ==
                     wrapperRItem.GetBestRootedParentFolderOrSelf().Id))
                {
                  noOtherButRootlessChildDependsPerformedOperation = false;
                  break;
                }
              }

              var wrapperFolder = wrapperRItem.ParentFolder;

              if (noOtherButRootlessChildDependsPerformedOperation &&
                  (wrapperFolder.ParentFolder != null)) // Prune Rootless Child and wrapper
              {
                // Remove overall top-level wrapper explicitly here
                wrapperFolder.ParentFolder.RemoveChild(wrapperFolder);
              }
              else if (noOtherButSelfDependsPerformedOperation)
              {
                wrapperFolder.RemoveChild(wrapperRItem);
              }
            }

            state.Consume(2 + wscStart);

            // this action is for editing-on-select, we callback later to replace the value by the new value (the correct tag value from the browser UI)
            state.Emit(wsc, items);

            if (state.IsLivePostProcess && !task.SelectTagInfo.HasTag(WebSelectClickLiveProcessed))
            {
              UiTask<WebSelectValueTask>.Queue(WebSelectCallbackWorker, task, 1);
              task.SelectTagInfo.AddTag(WebSelectClickLiveProcessed);
            }
          }
        }
      }
    }

    static void WebSelectCallbackWorker(WebSelectValueTask ws)
    {
      var nowTagValue = ws.SelectTagInfo.LiveReferenceElement.GetAttributeValueText("tagvalue");

      if ((nowTagValue != ws.OrigValueText) && !string.IsNullOrEmpty(nowTagValue) && ws.SelectTagInfo.LiveReferenceElement.Valid)
      {
        // Update the cached tag value of the recorded select element
        ws.SelectTagInfo.Element.SetInAttributeCache("tagvalue", nowTagValue);
      }
      else
      {
        if ((nowTagValue == ws.OrigValueText) && (ws.RetryCnt < 3))
        {
          ws.RetryCnt = ws.RetryCnt + 1;
          UiTask<WebSelectValueTask>.Queue(WebSelectCallbackWorker, ws, 100 * ws.RetryCnt);
        }
      }
    }

    #endregion
  }
}
