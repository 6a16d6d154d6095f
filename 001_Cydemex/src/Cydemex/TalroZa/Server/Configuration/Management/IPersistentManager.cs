namespace Cydemex.TalroZa.Server.Configuration.Management
{
    /// <summary>
    /// The administration database's storage, as PersistentManager offers it.
    /// </summary>
    public interface IPersistentManager
    {
    }
}
