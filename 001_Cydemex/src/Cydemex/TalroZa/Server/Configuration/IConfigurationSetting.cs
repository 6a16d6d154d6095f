using System;

namespace Cydemex.TalroZa.Server.Configuration
{
    /// <summary>
    /// A setting stored as one ConfigurationsSettings row under its configuration item.
    /// </summary>
    public interface IConfigurationSetting
    {
        Guid ID { get; set; }
        Guid ClassID { get; }
        string ClassName { get; }
        DateTime DateChanged { get; set; }
        ConfigurationItem ConfigurationItem { get; set; }
    }
}
