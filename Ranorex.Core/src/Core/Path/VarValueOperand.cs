using System;
using System.Text;
using NLog;
using Ranorex.Libs;

namespace Ranorex.Core.Path
{
	/// <summary>
	/// Represents a variable reference in an RxPath.
	/// </summary>
	[Serializable]
	public class VarValueOperand : ISimpleOperand
	{
		static readonly Logger logger = LogManager.GetCurrentClassLogger();
		
		private string varName;
		RxPath owner;
		
		/// <summary>
		/// Create new var value operand with name and owner node, which contains the variable provider.
		/// </summary>
		/// <param name="name">The name of the variable including a "$" sign as first character.</param>
		/// <param name="owner">The owner node which holds the variable provider.</param>
		public VarValueOperand( string name, RxPath owner ) {
			if( name == null ) {
				throw new ArgumentNullException( "name" );
			}
			if( owner == null ) {
				throw new ArgumentNullException( "owner" );
			}
			this.varName = name.Substring( 1 );
			this.owner = owner;
		}
		
		private VarValueOperand() {}
		
		/// <summary>
		/// The name of the variable including a "$" sign as first character.
		/// </summary>
		public string VarName {
			get { return "$"+this.varName; }
			set{ this.varName = value.Substring( 1 ); }
		}
		
		/// <summary>
		/// Gets the line resolved value, this is the target node, which to be filtered.
		/// </summary>
		/// <param name="node">The node.</param>
		/// <param name="nodeTestName">The node test name.</param>
		public string GetStringValue(Element node, string nodeTestName) {
			try {
				return StringTools2.FilterTabsAndNewlines(this.owner.DataProvider.GetValue( varName ));
			} catch(RanorexException) {
				// The requested value is not provided by the data source currently. We'll simply bail out.
				return null;
			}
		}
		
		/// <summary>
		/// Returns a <see cref="System.String"/> that represents this instance.
		/// </summary>
		/// <returns>
		/// A <see cref="System.String"/> that represents this instance.
		/// </returns>
		public override string ToString()
		{
			return ToString(false);
		}
		
		/// <summary>
		/// Returns a <see cref="System.String"/> that represents this instance.
		/// </summary>
		/// <returns>
		/// A <see cref="System.String"/> that represents this instance.
		/// </returns>
		public string ToString(bool resolveVars)
		{
			StringBuilder sb = new StringBuilder();
			AppendToStringBuilder(sb, resolveVars);
			return sb.ToString();
		}
		
		/// <summary>
		/// Appends to string builder.
		/// </summary>
		/// <param name="sb">The sb.</param>
		/// <param name="resolveVars">if set to <c>true</c> [resolve vars].</param>
		public void AppendToStringBuilder(StringBuilder sb, bool resolveVars)
		{
			if (resolveVars){
				bool success;
				sb.Append(TryResolveVarValue(true, out success));
			} else {
				sb.Append(VarName);
			}
		}
		
		/// <summary>
		/// Determines whether the specified <see cref="System.Object"/> is equal to this instance.
		/// </summary>
		/// <param name="obj">The <see cref="System.Object"/> to compare with this instance.</param>
		/// <returns>
		/// <c>true</c> if the specified <see cref="System.Object"/> is equal to this instance; otherwise, <c>false</c>.
		/// </returns>
		public override bool Equals(object obj)
		{
			VarValueOperand other = obj as VarValueOperand;
			return other != null && other.varName == this.varName;
		}
		
		/// <summary>
		/// Returns a hash code for this instance.
		/// </summary>
		/// <returns>
		/// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table. 
		/// </returns>
		public override int GetHashCode()
		{
			return varName.GetHashCode();
		}
		
		/// <summary>
		/// Creates a deep copy of this instance.
		/// </summary>
		public ISimpleOperand CreateDeepCopy( bool resolveVariables, RxPath newOwner )
		{
			// try to resolve ourself and turn into a constant
			if (resolveVariables) {
				bool success;
				string resolved = TryResolveVarValue(false, out success); // no quoting!
				if (success) {
					// means we have to quote and escape ourself, as the resolved value might be invalid XPath
					return new ConstantOperand(resolved, false, false, false);
				}
			}
			// if that failed we're just a reference again
			VarValueOperand ret = new VarValueOperand();
			ret.varName = varName;
			ret.owner = newOwner;
			return ret;
		}
		
		/// <summary>
		/// Tries to resolve the var name/key. Sets success flag to true/false dependent on
		/// whether the var resolving was successful.
		/// </summary>
		private string TryResolveVarValue(bool escape, out bool success)
		{
			string result=null;
			try{
				result =  owner.DataProvider.GetValue(varName);
				success = true;
			} catch (Exception ex){
				logger.Warn(()=>"Failed to get value of variable '"+varName+"'. "+ex);
				// The requested value is not provided by the data source currently. We'll simply bail out.
				success = false;
			}
			
			success = success && result!=null;
			
			if (!success){
				// is bad, so retry without resolving the variables identifier
				return VarName;
			} else {
				// only escape if we prefix with a key (var)
				// AND the value is requested to be escaped
				if (!escape){
					return result;
				} else {
					return "'"+result.Replace("'", "''")+"'";
				}
			}
		}
	}
}
