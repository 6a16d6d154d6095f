namespace Cydemex.TalroZa.Server.Configuration.Batch
{
    /// <summary>
    /// A task of a batch job, as it is listed.
    /// </summary>
    public interface IJobTaskInfo
    {
    }
}
