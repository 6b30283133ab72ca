using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Design;
using Ranorex.Core.Repository;
using Ranorex.Core.Reporting;
using Ranorex.Core.Resolver;
#if !IPY_COMPAT
using Ranorex.Core.Validation;
#endif
using Ranorex.Libs.Xml;

namespace Ranorex.Core.Recorder
{
    /// <summary>
    /// Represents logging activity in the execution record.
    /// </summary>
    public class LoggingRecordItem : ElementRecordItem
    {
        #region Binding

        /// <summary>
        /// The message target describes the bindings of the message property.
        /// </summary>
        public const string MessageTarget = "Message";

        #endregion

   

        #region Constructors

        /// <summary>
        /// Instantiates a new LoggingRecordItem object.
        /// </summary>
        /// <param name="action">The report action.</param>
        /// <param name="level">The report level.</param>
        /// <param name="category">The report category.</param>
        /// <param name="message">The message to log.</param>
        /// <param name="comment">Comment added to the record.</param>
        /// <param name="owner">The owner record table.</param>
        /// <param name="info">ElementInfo of the item.</param>
        public LoggingRecordItem(ReportAction action, Ranorex.ReportLevel level,
                                 string category, string message, string comment,
                                 RecordTable owner, ElementInfo info)
            : base(Duration.Zero, info, comment, owner, null, Rectangle.Empty)
        {
            Initialize(action, level, category, message);
        }

        internal LoggingRecordItem(XmlNode node, RecordTable owner)
            : base(node, owner)
        {
            Initialize(node.Get("action", ReportAction.Log), node.Get<Ranorex.ReportLevel>("reportlevel"),
                       node["category"], node["message"]);
        }

        protected LoggingRecordItem(LoggingRecordItem loggingRecordItem)
            : base(loggingRecordItem)
        {
            Initialize(loggingRecordItem.action, loggingRecordItem.reportLevel,
                       loggingRecordItem.category, loggingRecordItem.message);
        }

        private void Initialize(ReportAction action, Ranorex.ReportLevel level, string category, string message)
        {
            Action = action;
            Category = category;
            Message = message;
            ReportLevel = level;
        }
        #endregion

     

        #region Properties

        /// <summary>
        /// The report level of the message.
        /// </summary>
        [DisplayName("Report level")]
        public Ranorex.ReportLevel ReportLevel
        {
            get { return reportLevel; }
            set { reportLevel = value; }
        }

        /// <summary>
        /// The message to be logged.
        /// </summary>
        [EditorAttribute("Ranorex.Controls.RxSimpleMultilineEditor, Ranorex.Controls",
            typeof(UITypeEditor))]
        public string Message
        {
            get { return message; }
            set { message = value; }
        }

        /// <summary>
        /// The category of the message.
        /// </summary>
        public string Category
        {
            get { return category; }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    category = Report.DefaultCategory;
                    return;
                }

                category = value;
            }
        }

        /// <summary>
        /// The action of the log message.
        /// </summary>
        public ReportAction Action
        {
            get { return action; }
            set { action = value; }
        }

        /// <summary>
        /// Returns true if element is required
        /// </summary>
        public override bool IsElementRequired
        {
            get { return this.Action == ReportAction.Snapshot; }
        }

        /// <inheritdoc />
        [Browsable(false)]
        public override string DisplayName
        {
            get { return "Report"; }
        }
        
        /// <summary>
        /// Duration of this record item. Duration cannot be set and is always zero.
        /// </summary>
        [Browsable(false)]
        public override Duration Duration
        {
            get
            {
                return Duration.Zero;
            }
        }

		/// <summary>
		/// Image search component is unused for this row
		/// </summary>
		[Browsable(false)]
		public override ImageSearchProperties ImageBasedLocation 
		{
			get { return base.ImageBasedLocation; }
		}

        #endregion



        #region Methods

        public override XmlNode CreateXmlNode(XmlNode parent, bool withBlobs)
        {
            XmlNode node = base.CreateXmlNode(parent, withBlobs);

            node.Name = "loggingrecorditem";

            if (action != ReportAction.Log)
            {
                node.Set("action", action);
            }
            node["category"] = Category;
            node["message"] = Message;
            node.Set("reportlevel", ReportLevel);

            return node;
        }
   
        public override string ToString()
        {
            return string.Format("(Logging) {3} ReportLevel:{0} Category:{1} Message:{2} ", ReportLevel, Category, Message, Action);
        }

        public override RecordItem Clone()
        {
            return new LoggingRecordItem(this);
        }

        public override void GetBindableTargetNames(IList<string> targets)
        {
            targets.Add(MessageTarget);
        }

        public override string GetDefaultMessage() {
            return null;
        }
        #endregion

        #region Validation
        /// <summary>
        /// Validates the this instance.
        /// </summary>
        public override IValidationResult Validate()
        {
            var result = base.Validate();

            return result;
        }
        #endregion

        #region Change state

        internal override Ranorex.Libs.LongHash AppendChangeStateHash(Ranorex.Libs.LongHash hash)
        {
            return base.AppendChangeStateHash(hash)
                .Add(Action)
                .Add(Category)
                .Add(Message)
                .Add(ReportLevel);
        }
        #endregion

        #region Fields

        private string category;
        private string message;
        private Ranorex.ReportLevel reportLevel;
        private ReportAction action;

        #endregion

      
    }
}
