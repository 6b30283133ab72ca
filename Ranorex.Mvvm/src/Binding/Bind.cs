using System;
using System.ComponentModel;
using System.Windows.Data;
using Ranorex.Common.Types;
using Ranorex.Common.Validation;
using Ranorex.Mvvm.Converters;

namespace Ranorex.Mvvm.Binding
{
    /// <summary>
    /// This is the major class for providing binding between view and viewmodel in the MVVM architecture.<br/>
    /// Binding class represent the binding as an object on the viewmodel side, the view is bound against this class.
    /// <code>
    /// <![CDATA[
    /// Binding source: <TTgt> i.e string
    /// Binding target: <TSrc> i.e TextBox
    /// 
    /// in XAML:
    ///      xmlns:mvvm="clr-namespace:Ranorex.Mvvm;assembly=Ranorex.Mvvm"
    /// 
    /// This textbox is bound against the T property:
    ///      <Textbox Text="{Binding T}" mvvm:ElementSource.Name="SomeBind">
    /// 
    /// Implementation in Viewmodel:
    ///     Bind<string,T> SomeBind;
    /// 
    /// and the appropriate field:
    ///     T someT;
    /// 
    /// and specify the binding in the constructor:
    ///     SomeBind = FloatBind.Create(someT).LinkWith("T","SomeBind");
    /// ]]>
    /// </code>
    /// </summary>
    /// <typeparam name="TTgt">Target object i.e string</typeparam>
    /// <typeparam name="TSrc">Source object i.e Textbox</typeparam>
    public abstract class Bind<TTgt, TSrc> : Bindable, IDataErrorInfo
    {
        /// <summary>
        /// Shared no-op link, so an unlinked bind can report errors and changes without null
        /// checks.
        /// </summary>
        private static readonly IBindLinkable DummyLink = new DummyLinkable();

        private readonly IBindValueStore<TSrc> store;
        /// <summary>
        /// One converter serves both directions, so Convert and ConvertBack must round-trip between
        /// TSrc and TTgt.
        /// </summary>
        private readonly IValueConverter converter = new StdConverter(true);
        private IBindLinkable link;
        private Name propertyName;
        private String error;
        /// <summary>
        /// May hold a value that failed to convert back, so the user's input stays visible beside
        /// its error.
        /// </summary>
        private TTgt intermediateValue;

        internal Bind(IBindValueStore<TSrc> store)
        {
            this.store = store.CheckNotNull(nameof(store));
            this.link = DummyLink;
            this.propertyName = new Name("DummyProperty");
            // Runs last because it reads the store and clears errors through link and
            // propertyName; an ExternalStore getter is therefore called during construction.
            Update();
        }

        /// <summary>
        /// Value of type TTgt. Will be converted from <see cref="Value"/> if set,
        /// or converted from TTgt to TSrc with a <see cref="ValueConverterBase{Source, Target}"/> (or inherited) if set.<br/>
        /// The external backing store for the bind gets converted back to TSrc and set accordingly.
        /// </summary>
        public TTgt IntermediateValue
        {
            get
            {
                return this.intermediateValue;
            }
            set
            {
                try
                {
                    // Stored before conversion: on failure the view keeps showing the rejected
                    // input while the store keeps its previous value.
                    this.intermediateValue = value;
                    // A null result cast to a value-type TSrc throws here and becomes a validation
                    // error.
                    this.store.Set(
                        (TSrc)this.converter.ConvertBack(intermediateValue, typeof(TSrc), null, null));
                    this.ClearError();
                }
                catch (Exception exc)
                {
                    // Any exception, including one from an ExternalStore setter, becomes the error
                    // text instead of reaching WPF.
                    this.SetError(exc.Message);
                }
                finally
                {
                    // In finally so success and failure both notify the view and the owner's
                    // linked property.
                    this.OnPropertyChanged(nameof(IntermediateValue));
                    link.RaisePropertyChanged(propertyName.Value);
                }
            }
        }

        private sealed class DummyLinkable : IBindLinkable
        {
            public Boolean HasValidationErrors => false;

            public Boolean ClearValidationError(Name name)
            { return false; }

            public void RaisePropertyChanged(String propertyName) { }

            public void SetValidationError(Name name, Readable message) { }
        }

        /// <summary>
        /// Value of type TSrc. Will be converted to <see cref="IntermediateValue"/> if set,
        /// or converted from TSrc to TTgt with a <see cref="ValueConverterBase{Source,Target}"/> (or inherited) if set.<br/>
        /// These conversions must be symmetric as it is the external backing store to be bound to.
        /// </summary>
        public TSrc Value
        {
            get
            {
                return this.store.Get();
            }
        }

        /// <summary>
        /// One value per bind, so every column name gets the same error.
        /// </summary>
        String IDataErrorInfo.this[String columnName]
        {
            get { return this.error; }
        }

        String IDataErrorInfo.Error
        {
            get { return this.error; }
        }

        /// <summary>
        /// Update reads the external backing store value and converts it to <see cref="IntermediateValue"/>.
        /// </summary>
        public void Update()
        {
            // Unlike the setter, conversion failures here are not caught and propagate to the
            // caller; nothing is written back to the store.
            this.intermediateValue = (TTgt)this.converter.Convert(this.Value, typeof(TTgt), null, null);
            this.ClearError();
            // Only this bind's listeners are notified; the linked owner property is not raised.
            this.OnPropertyChanged(nameof(IntermediateValue));
        }

        /// <summary>
        /// Creates an link to the given <paramref name="linkable"/>.
        /// Not recommended to call this manually, instead use the extension methods in <see cref="IBindOwnerExtensions" /> and <see cref="IBindLinkableExtensions" />.
        /// </summary>
        protected virtual Bind<TTgt, TSrc> LinkWithInternal(string propertyName, IBindLinkable linkable)
        {
            this.propertyName = new Name(propertyName);
            // Errors set before linking stay on this bind only; the new link hears of later ones.
            this.link = linkable;
            return this;
        }

        private void ClearError()
        {
            this.error = null;
            this.link.ClearValidationError(this.propertyName);
        }

        private void SetError(String message)
        {
            this.error = message;
            this.link.SetValidationError(this.propertyName, new Readable(message));
        }
    }

    // this class encapsulates how the backing store is implemented
    // 
    // internal implementation simply returns and sets the value
    // external bindings will have two delegates, a getter and a setter

    internal sealed class InternalStore<T> : IBindValueStore<T>
    {
        private T value;

        public InternalStore(T value)
        {
            this.value = value;
        }

        public T Get()
        {
            return this.value;
        }

        public void Set(T value)
        {
            this.value = value;
        }
    }

    internal sealed class ExternalStore<T> : IBindValueStore<T>
    {
        private readonly Func<T> getter;
        private readonly Action<T> setter;

        public ExternalStore(Func<T> getter, Action<T> setter)
        {
            this.getter = getter.CheckNotNull(nameof(getter));
            this.setter = setter.CheckNotNull(nameof(setter));
        }

        public T Get()
        {
            // Called on every Value read; nothing is cached.
            return this.getter();
        }

        public void Set(T value)
        {
            this.setter(value);
        }
    }
}
