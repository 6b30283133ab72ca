/*
 * Builds mutable organization, project name and PAT settings from a DTO. A null DTO gives an
 * instance with all three left null.
 */
namespace Ranorex.Integrations.ADO.Settings
{
    using Ranorex.Contracts.Integrations.ADO;

    public class AdoSettings
    {
        public string? Organization { get; set; }
        public string? ProjectName { get; set; }
        public string? Pat { get; set; }

        public static AdoSettings FromDto(AdoSettingsDto dto)
        {
            if (dto == null)
                return new AdoSettings();

            return new AdoSettings
            {
                Organization = dto.Organization,
                ProjectName = dto.ProjectName,
                Pat = dto.Pat
            };
        }
    }
}
