namespace Interop.SAPFEWSELib 
{
	#region SAPGUI COM library start
	#endregion // SAPGUI COM library end
} // end of namespace Interop.SAPFEWSELib
