/*
 * Builds storage contexts on SQLite files under the app data store. The default file name carries
 * the schema version, so a new version gets its own file. Each overload resolves the file to an
 * absolute path and opens a new DexDbContext there. The returned context owns that DbContext.
 */
using System;
using Ranorex.Common.Types;
using Ranorex.Dex.Common.Constants;
using Ranorex.Dex.Common.Dto;
using Ranorex.Dex.Common.Util;

namespace Ranorex.Dex.LocalStorage.EfCore
{
    /// <summary>
    /// Factory for creating EF Core-based ILocalStorageContext instances.
    /// </summary>
    public class EfCoreStorageFactory : ILocalStorageContextFactory {
        private readonly IPathService path;
        private readonly FileName dbDefaultFile;

        public EfCoreStorageFactory(IPathService path) {
            this.path = path;
            // Dots become underscores, so a version of 2.1 gives "agentV2_1.sqlite".
            var version = SchemaVersion.DbVersion.ToString().Replace('.', '_');
            this.dbDefaultFile = FileName.FromString("agentV" + version + ".sqlite");
        }

        public ILocalStorageContext Create(Func<PlainAgentData> defaultAgentDataCreator) {
            return Create(dbDefaultFile, defaultAgentDataCreator);
        }

        public ILocalStorageContext Create(FileName dbFile, Func<PlainAgentData> defaultAgentDataCreator) {
            return Create(path.AppDataStore / dbFile, defaultAgentDataCreator);
        }

        internal ILocalStorageContext Create(AbsoluteFilePath dbPath, Func<PlainAgentData> defaultAgentDataCreator) {
            var ctx = new DexDbContext(dbPath.Value);
            return new EfCoreStorageContext(
                ctx: ctx,
                defaultAgentDataCreator: defaultAgentDataCreator);
        }
    }
}
