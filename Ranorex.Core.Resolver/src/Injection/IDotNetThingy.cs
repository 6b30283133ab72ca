#pragma warning disable 1591 // XML Comments
using System;
using System.Collections.Generic;

namespace Ranorex.Core.Injection
{
	/// <summary>
	/// Agent inside an injected .NET process that creates objects in its AppDomains.
	/// </summary>
	internal interface IDotNetThingy
	{
		Guid? GetRanorexInstrumentationAppDomainId();

		IEnumerable<Guid> GetAppDomainIds();

		object CreateInstanceAndUnwrap(Guid appDomainId, string assemblyName, string typeName);

		object CreateInstanceFromAndUnwrap(Guid appDomainId, string assemblyPath, string typeName);
	}
}
