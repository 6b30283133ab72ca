/*
 * Holds one recorded IME message with its composition string and capture time as a record item
 * whose values are fixed at construction, can be cloned, and are exposed as two bindable targets.
 */
using System;
using System.Collections.Generic;
using static Ranorex.Core.WinApi.Hooks;

namespace Ranorex.Core.Recorder
{
    using DateTime = System.DateTime;
    /// <summary>
    /// RecordItem representing ImeMessage raw data
    /// </summary>
    [System.ComponentModel.Browsable(false)]
    internal sealed class ImeRecordItem : ElementRecordItem, ITimestamped
    {
        /// <summary>
        /// Names added by GetBindableTargetNames, one for the message and one for the composition.
        /// </summary>
        public const string MessageTarget     = "Message";
        public const string CompositionTarget = "Composition";

        public ImeRecordItem(Ranorex.Duration duration, ElementInfo info, string comment, RecordTable owner, ImeMessage message, string Composition, DateTime timestamp)
             : base(duration, info, comment, owner)
        {
            this.Message = message;
            this.Composition = Composition;
            this.Timestamp = timestamp;
        }

        /// <summary>
        /// Copy constructor behind Clone; the base copies the shared item state, then the three
        /// get-only values are taken over from the source.
        /// </summary>
        ImeRecordItem(ImeRecordItem imeRecordItem)
            : base(imeRecordItem)
        {
            Message = imeRecordItem.Message;
            Composition = imeRecordItem.Composition;
            Timestamp = imeRecordItem.Timestamp;
        }

        public override string DisplayName
        {
            get
            {
                return "Ime Record Item";
            }
        }

        public string Composition { get; }

        public DateTime Timestamp { get; }

        public ImeMessage Message { get; }

        public override RecordItem Clone()
        {
            return new ImeRecordItem(this);
        }

        public override void GetBindableTargetNames(IList<string> targets)
        {
            targets.Add(MessageTarget);
            targets.Add(CompositionTarget);
        }

        public override string GetDefaultMessage()
        {
            // Joins the comment prefix line with the message, composition and timestamp text, each
            // after its own label.
            return GetCommentPrefixLine() + "Ime Message " + Message.ToString() + " Composition " + Composition + " Time " + Timestamp.ToString();
        }
    }
}
