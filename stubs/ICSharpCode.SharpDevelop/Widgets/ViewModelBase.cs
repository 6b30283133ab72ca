// Stand-in of the IDE framework's view model base (ICSharpCode.SharpDevelop.Widgets, not served): property change notice, the property named
// by an expression.
using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace ICSharpCode.SharpDevelop.Widgets
{
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected void RaisePropertyChanged<T>(Expression<Func<T>> property)
        {
            RaisePropertyChanged(((MemberExpression)property.Body).Member.Name);
        }
    }
}
