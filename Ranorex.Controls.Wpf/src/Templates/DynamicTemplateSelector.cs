using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace Ranorex.Controls.Wpf.Templates
{
    /// <summary>
    /// Selects a data template based on the dynamic type of the template binding if a datatype declaration in the selectors templates exists
    /// </summary>
    public class DynamicTemplateSelector : DataTemplateSelector
    {        
        public List<DataTemplate> Templates { get; set; } = new List<DataTemplate>();
        public DataTemplate DefaultTemplate { get; set; }
        public DataTemplate NullTemplate { get; set; }
                
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if(item == null)
                return NullTemplate;
            // The first template in list order whose DataType is a Type that the item is an
            // instance of wins, so list derived types before their base types. Templates whose
            // DataType is not a Type are skipped.
            return Templates.FirstOrDefault(t=>(t.DataType as Type)?.IsInstanceOfType(item) ?? false) 
                ?? DefaultTemplate;            
        }
    }
}
