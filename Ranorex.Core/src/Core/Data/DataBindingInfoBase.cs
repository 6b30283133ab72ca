using System;

namespace Ranorex.Core.Data
{
    /// <summary>
    /// This class is the internal base class to describe a data value
    /// that can be bound to ui or module.
    /// </summary>
    public abstract class DataBindingInfoBase : IDataBindingInfo
    {
        /// <summary>
        /// Gets the name of this binding info.
        /// </summary>
        public string Name
        {
            get;
            private set;
        }

        /// <summary>
        /// The ID of the owner of this database binding.
        /// E.g. DataConnector, ModuleRepository.
        /// </summary>
        public CaseInsensitiveString OwnerGuidString
        {
            get;
            private set;
        }

        /// <summary>
		/// Gets the name of the source object.
		/// </summary>
        public abstract string FullName
        {
            get;
        }

        /// <summary>
        /// Gets the type.
        /// </summary>
        /// <value>The type.</value>
        public abstract DataBindingType Type
        {
            get;
        }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>The value.</value>
        public abstract string Value
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the mask.
        /// </summary>
        /// <value>The mask.</value>
        public abstract string Mask
        {
            get;
            set;
        }

		/// <summary>
		/// Returns the masked UI value.
		/// </summary>
        public abstract string MaskedUIValue
        {
            get;
        }
        
        /// <summary>
        /// Gets a user-friendly representation of the row data connector name.
        /// </summary>
        public abstract string SourceDisplayName
        {
            get;
        }

        /// <summary>
        /// Creates an instance of this class.
        /// </summary>
        /// <param name="name">the name of the binding, can not be null or empty</param>
        /// <param name="ownerGuid">the ID of the datasource owner, can neither be null nor empty</param>
        public DataBindingInfoBase(string name, CaseInsensitiveString ownerGuid)
        {
            Name = name;
            OwnerGuidString = ownerGuid;
        }
        
        public override bool Equals(object obj)
        {
            if (obj == null || !GetType().IsInstanceOfType(obj))
                return false;

            var info = (IDataBindingInfo)obj;
            return this.OwnerGuidString == info.OwnerGuidString
                && this.Name == info.Name;
        }

        public override int GetHashCode()
        {
            if (Name == null)
                return OwnerGuidString.GetHashCode();
            return OwnerGuidString.GetHashCode() ^ Name.GetHashCode();
        }

        public override string ToString()
        {
            return FullName;
        }
    }
}
