/*
 * Groups UI event handlers, callbacks and a wrapper object into one bundle; each member stays null
 * until a caller assigns it.
 */
using System;

namespace Ranorex.Core.Recorder
{
    class ExtendedCreateControlArgs
    {
        public EventHandler LabelExtImageLocationClickedHandler { get; set; }
        public EventHandler LabelExtArgsClickedHandler { get; set; }
        public Action<object, string> OnFileComboClick { get; set; }
        public Action UpdateAllRecorderItems { get; set; }
        public object CreateCustomCommandWrapper { get; set; }
    }
}
