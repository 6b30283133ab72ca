using System;
using Ranorex.Common.Validation;
using Ranorex.Plugin.CefHost;
using Ranorex.Core.Injection.Pipes;

namespace Ranorex.Plugin
{
	/// <summary>
	/// A proxy object around a <see cref="ICefTab" /> which guards
	/// all communication with the proxy object.
	/// </summary>
	public sealed class CefTab : ICefTab
	{
		private readonly ICefDom proxy;
		private readonly string tabId;
		private bool isBroken;

		/// <summary>
		/// Initializes a new instance of the <see cref="CefTab" /> class.
		/// </summary>
		/// <param name="proxy">Proxy.</param>
		/// <param name="tabId">Tab identifier.</param>
		public CefTab (ICefDom proxy, string tabId)
		{
			proxy.CheckNotNull ("proxy");
			tabId.CheckNotNull ("tabId");

			this.proxy = proxy;
			this.tabId = tabId;
		}

		/// <summary>
		/// Gets the ID of the tab.
		/// </summary>
		/// <value>The tab ID.</value>
		public string TabId {
			get {
				return tabId;
			}
		}

		/// <summary>
		/// Every remote call goes through these Call overloads. After the first
		/// PipeTransportException the tab is marked broken for good, and all later calls return an
		/// error result without contacting the host.
		/// </summary>
		private CefResult<TResult> Call<TResult> (Func<CefResult<TResult>> func)
		{
			if (!isBroken) {
				try {
					return func ();
				} catch (PipeTransportException) {
					isBroken = true;
				}
			}

			return GetBrokenDefaultResult<TResult> ();
		}
		
		private CefResult<TResult> Call<TArg1, TResult> (Func<TArg1, CefResult<TResult>> func, TArg1 a1)
		{
			if (!isBroken) {
				try {
					return func (a1);
				} catch (PipeTransportException) {
					isBroken = true;
				}
			}

			return GetBrokenDefaultResult<TResult> ();
		}
		
		private CefResult<TResult> Call<TArg1, TArg2, TResult> (Func<TArg1, TArg2, CefResult<TResult>> func, TArg1 a1, TArg2 a2)
		{
			if (!isBroken) {
				try {
					return func (a1, a2);
				} catch (PipeTransportException) {
					isBroken = true;
				}
			}

			return GetBrokenDefaultResult<TResult> ();
		}
		
		private CefResult<TResult> Call<TArg1, TArg2, TArg3, TResult> (
			Func<TArg1, TArg2, TArg3, CefResult<TResult>> func,
			TArg1 a1,
			TArg2 a2,
			TArg3 a3)
		{
			if (!isBroken) {
				try {
					return func (a1, a2, a3);
				} catch (PipeTransportException) {
					isBroken = true;
				}
			}

			return GetBrokenDefaultResult<TResult> ();
		}
		
		private CefResult<TResult> Call<TArg1, TArg2, TArg3, TArg4, TResult> (
			Func<TArg1, TArg2, TArg3, TArg4, CefResult<TResult>> func,
			TArg1 a1,
			TArg2 a2,
			TArg3 a3,
			TArg4 a4)
		{
			if (!isBroken) {
				try {
					return func (a1, a2, a3, a4);
				} catch (PipeTransportException) {
					isBroken = true;
				}
			}

			return GetBrokenDefaultResult<TResult> ();
		}

		private CefResult<TResult> GetBrokenDefaultResult<TResult> ()
		{
			return CefResult.Error<TResult> ("Remote host is down");
		}
	}
}
