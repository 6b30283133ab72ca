/*
 * Opens local storage on SQLite. Each Create overload narrows to an absolute path in the app data
 * store and wraps a new SQLite context in LocalStorageContext.
 */
using System;
using Ranorex.Common.Types;
using Ranorex.Dex.Common.Constants;
using Ranorex.Dex.Common.Dto;
using Ranorex.Dex.Common.Util;

namespace Ranorex.Dex.LocalStorage
{
	public class StorageFactory : ILocalStorageContextFactory
	{
		public StorageFactory(IPathService path)
		{
			this.path = path;
			var version = SchemaVersion.DbVersion.ToString();
			version = version.Replace('.', '_');
			// Schema version 1.2 gives agentV1_2.sqlite, so a new schema version uses a different
			// file, which the initializer then creates from scratch.
			dbDefaultFile = FileName.FromString("agentV" + version + ".sqlite");
		}

		public ILocalStorageContext Create(Func<PlainAgentData> defaultAgentDataCreator) => Create(dbDefaultFile, defaultAgentDataCreator);

		public ILocalStorageContext Create(FileName dbFile, Func<PlainAgentData> defaultAgentDataCreator) => Create(path.AppDataStore / dbFile, defaultAgentDataCreator);

		internal ILocalStorageContext Create(AbsoluteFilePath dbPath, Func<PlainAgentData> defaultAgentDataCreator)
		{
			return new LocalStorageContext(new SQLiteDexContext(dbPath.Value), defaultAgentDataCreator);
		}

		private readonly IPathService path;
		private readonly FileName dbDefaultFile;
	}
}
