/*
 * Keeps open sessions in a concurrent dictionary keyed by id and limits them to MaxActiveSessions.
 * CreateNew enforces the limit, evicting existing sessions when ForceCreate is set, and accepts
 * only the "Ranorex" browser name. GetDefaultSession hands out whichever session enumerates first.
 */
using Ranorex.SharedWeb.ObroNix;
using RanorexDriver.Interfaces;
using RanorexDriver.Model;
using System;
using System.Collections.Concurrent;
using System.Linq;

namespace RanorexDriver.Server
{
	public class WebDriverSessionManager : ISessionManager
	{
		public const int MaxActiveSessions = 1;

		/// <summary>
		/// Ids are matched case-insensitively, so "ABC" and "abc" find the same session.
		/// </summary>
		readonly ConcurrentDictionary<string, WebDriverSession> sessions = new(StringComparer.OrdinalIgnoreCase);

		public bool CanCreateSession => sessions.Count < MaxActiveSessions;

		public WebDriverSession CreateNew(SessionCapabilities capabilities)
		{
			if (capabilities == null)
			{
				throw new WebDriverServerException(WebDriverError.SessionNotCreated, "Capabilities invalid.");
			}

			if (!CanCreateSession)
			{
				if (capabilities.ForceCreate)
				{
					// Each evicted session is shut down before removal. The browser name is
					// checked afterwards, so a forced request with another browser name still ends
					// existing sessions before it is rejected.
					while (sessions.Count >= MaxActiveSessions)
					{
						var session = sessions.Values.First();
						session.Impl.OnShutdown();
						Remove(session);
					}
				}
				else
				{
					throw new WebDriverServerException(WebDriverError.SessionNotCreated, "Cannot create session because maximum amount concurrent sessions reached.");
				}
			}

			if (!capabilities.BrowserName.Equali("Ranorex"))
			{
				throw new WebDriverServerException(WebDriverError.SessionNotCreated, $"Cannot create session because browserName {capabilities.BrowserName} is not supported.");
			}

			var id = Uuid.New();

			var newSession = new WebDriverSession(id, capabilities);
			sessions.TryAdd(id, newSession);
			return newSession;
		}

		public WebDriverSession GetDefaultSession()
		{
			// On an empty dictionary, FirstOrDefault yields a default pair, so this returns null.
			return sessions.FirstOrDefault().Value;
		}

		public void Remove(WebDriverSession session)
		{
			sessions.TryRemove(session.Id, out _);
		}

		public bool TryGet(string id, out WebDriverSession session)
		{
			// A null id reports no session instead of reaching TryGetValue, which throws on a null
			// key.
			if (id == null)
			{
				session = null;
				return false;
			}

			return sessions.TryGetValue(id, out session);
		}
	}
}
