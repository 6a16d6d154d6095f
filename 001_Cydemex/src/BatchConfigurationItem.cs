using System;
using Cydemex.TalroZa.Server.Configuration;

/// <summary>
/// Kontrollerar databasuppskriptningsjobbkonfigurationen
/// </summary>
[Serializable]
internal class BatchConfigurationItem : CustomConfigurationItem
{
    private JobSettingCollection _jobSettings;
    /// <summary>
    /// Skapare av detta konfigurationsobjekt
    /// </summary>
    public BatchConfigurationItem()
    {
        JobSettings = new JobSettingCollection(this);
    }

    /// <summary>
    /// Lagrad data om ett jobb
    /// </summary>
    public JobSettingCollection JobSettings { get { return _jobSettings; } private set { _jobSettings = value; } }

    #region Overrides of ConfigurationItem

    /// <summary>
    /// Gets the unique identifier for this configuration item
    /// </summary>
    public override Guid ID
    {
        // A fixed ID, because the settings rows are looked up under this configuration row.
        get { return new Guid("{B4D4F86A-DC02-4B51-BD59-24DC352F3073}"); }
    }

    /// <summary>
    /// The item is loaded before its jobs.
    /// </summary>
    protected internal override void Load()
    {
        base.Load();
        JobSettings.Load();
    }

    /// <summary>
    /// Saves the item itself first, then all jobs held in memory.
    /// </summary>
    protected internal override void Save()
    {
        base.Save();
        JobSettings.Save();
    }

    #endregion
}
