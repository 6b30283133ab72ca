using System;
using System.Collections.Generic;
using Ranorex.Libs.Xml;

namespace Ranorex.Core.Data
{
    /// <summary>
    /// Read-only data connector that produces its rows on each load; storing data is not supported.
    /// </summary>
    internal class RandomDataSource : DataConnector
    {
        internal static readonly string FactorySerializationKey = "Ranorex.Core.Data.RandomDataConnector";

        private const string XmlTagColumnList = "DataColumns";
        private const string XmlTagColumnTitle = "Title";
        private const string XmlTagGeneratorName = "Generator";
        private const string XmlTagGeneratorOptions = "GeneratorOptions";
        private const string XmlTagNumRows = "NumRows";
        private const string XmlTagUseFixedSeed = "UseFixedSeed";

        private const string XmlTagSeedValue = "FixedSeedValue";      
        
        /// <summary>
        /// Creates a new instance with the passed name.
        /// </summary>
        /// <param name="name">The name for the new instance.</param>
        /// <param name="numRows">The number of rows to generate with the associated data generators.</param>
        /// <param name="useFixedSeed">Flag for using a fixed seed for the random data generator.</param>
        /// <param name="fixedSeedValue">The seed value for the random data generator.</param>
        /// <param name="columns">The data columns that belong to this data source.</param>
        /// <exception cref="System.ArgumentNullException">The parameter 'columns' was null.</exception>
        public RandomDataSource(string name, int numRows, bool useFixedSeed, int fixedSeedValue, List<RandomDataColumn> columns)
            : base(name, true)
        {
            if(columns == null)
            {
                throw new ArgumentNullException("columns");
            }
            // Zero rows is accepted and produces columns with no rows.
            if(numRows < 0)
            {
                throw new ArgumentException("The parameter 'numRows' hat to be greater than '0'.", "numRows");
            }
            
            NumRows = numRows;
            UseFixedSeed = useFixedSeed;
            FixedSeedValue = fixedSeedValue;
            Columns = columns;
        }
       
        /// <summary>
        /// Creates a new instance and loads its data from the passed xml node.
        /// </summary>
        /// <param name="node">The xml node holding serialized data for this instance.</param>
        public RandomDataSource(XmlNode node)
            : base(node)
        {
            // Loaded instances are forced read-only, since StoreDataImpl always throws.
            IsReadOnly = true;
            NumRows = node.Get<int>(XmlTagNumRows);
            UseFixedSeed = node.Get<bool>(XmlTagUseFixedSeed);
            FixedSeedValue = node.Get<int>(XmlTagSeedValue);
            
            Columns = new List<RandomDataColumn>();
            // Expects exactly one DataColumns child holding DataColumn nodes; an exception is
            // thrown if it is missing.
            var columnsNode = node.GetChildren(XmlTagColumnList)[0];
            foreach(var columnNode in columnsNode.GetChildren(RandomDataColumn.XmlName))
            {
                var col = new RandomDataColumn(columnNode);
                Columns.Add(col);
            }
        }

        public override string  XmlIdentifier
        {
            get { return FactorySerializationKey; }
        }

        public int  NumRows { get;  set; }

        public bool  UseFixedSeed { get;  set; }
        
        public int  FixedSeedValue { get;  set; }

        public List<RandomDataColumn>  Columns { get;  set; }

        protected override void GetXMLNodeDerived(XmlNode node)
        {
            node.Set(XmlTagNumRows, NumRows);            
            node.Set(XmlTagUseFixedSeed, UseFixedSeed);
            node.Set(XmlTagSeedValue, FixedSeedValue);
            
            var columnList = new XmlNode(XmlTagColumnList);
            
            foreach (var column in Columns)
            {
                var colNode = column.ToXmlNode();
                columnList.AddChild(colNode);
            }
            node.AddChild(columnList);
        }
        
        protected override void LoadDataImpl(out ColumnCollection columns, out RowCollection rows)
        {
            columns = new ColumnCollection();
            rows = new RowCollection(columns);
            
            foreach (var column in Columns)
            {
                columns.Add(new Column(column.Title));
            }
            // The seed is reset on every load, so with a fixed seed each load produces the same
            // values.
            int? seed = UseFixedSeed ? (int?)FixedSeedValue : null;
            // The factory's provider is shared and static, so this seed affects every generator
            // created later, including those of other sources.
            RandomDataGeneratorFactory.SetSeed(seed);

            object[][] values = new object[Columns.Count][];

            //generate a column of values
            for (int i = 0; i < Columns.Count; i++)
            {
                // An unknown generator name throws KeyNotFoundException from the factory
                // dictionary.
                var generator = RandomDataGeneratorFactory.Create(Columns[i].Generator, Columns[i].Options);
                // Values are generated one whole column at a time, in column order; with a fixed
                // seed, reordering the columns changes the values.
                object[] curValues = generator.Generate(NumRows);
                values[i] = curValues;
            }

            //set the values for the columns 
            for (int i = 0; i < NumRows; i++)
            {
                string[] curValues = new string[Columns.Count];
                
                for (int j = 0; j < Columns.Count; j++)
                {
                    // Each generator must return at least NumRows non-null values, or indexing or
                    // ToString fails here.
                    curValues[j] = values[j][i].ToString();
                }
                rows.Add(curValues);
            }
        }

        protected override void StoreDataImpl(ColumnCollection columns, RowCollection rows)
        {
            throw new NotSupportedException();
        }
    }
}
