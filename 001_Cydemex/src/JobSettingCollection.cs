/*
 * Ties ConfigurationSettingCollection to Job settings owned by one BatchConfigurationItem.
 */
using Cydemex.TalroZa.Server.Configuration;
using Cydemex.TalroZa.Server.Configuration.Batch;

internal class JobSettingCollection : ConfigurationSettingCollection<Job>
{
    public JobSettingCollection(BatchConfigurationItem configurationItem) : 
        base(configurationItem)
    { 
    }
}
