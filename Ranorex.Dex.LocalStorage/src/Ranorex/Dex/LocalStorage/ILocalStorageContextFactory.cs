/*
 * Builds storage contexts; the callback supplies agent data when none is stored.
 */
using System;
using Ranorex.Dex.Common.Dto;

namespace Ranorex.Dex.LocalStorage
{
	public interface ILocalStorageContextFactory
	{
		ILocalStorageContext Create(Func<PlainAgentData> defaultAgentDataCreator);
	}
}
