/*
 * Supplies the list of actions for an invoke-action item when the item is an element record item
 * with Info, filtered by the item's owner. The list is cached in the inherited standardValues
 * field after the first successful lookup. Input is limited to the list only when the grid's
 * instance is an array.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;

using Ranorex.Controls;
using Ranorex.Core.Recorder;

namespace Ranorex.Controls
{
    class InvokeActionRecordItemConverter : Ranorex.Controls.PropertyWithArgsArgsConverter
    {

        public InvokeActionRecordItemConverter(bool showArgsProp) : base(showArgsProp) { }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return context.Instance is Array;
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            bool isSupported = false;
            var item = GetIRecordItemArguments(context) as Ranorex.Core.Recorder.ElementRecordItem;
            if (item != null && item.Info != null)
            {
                isSupported = true;
            }
            return isSupported;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // Once filled, the cache is returned for every later context; an empty result is not
            // cached, so a later call retries the lookup.
            if (standardValues == null)
            {
                var item = GetIRecordItemArguments(context) as Ranorex.Core.Recorder.ElementRecordItem;
                if (item != null && item.Info != null)
                {
                    standardValues = new StandardValuesCollection(item.Owner.GetFilteredActionsFromInfo(item.Info, true).ToArray());
                }
                else
                {
                    return new StandardValuesCollection(new string[] { });
                }
            }

            return standardValues;
        }
    }
}
