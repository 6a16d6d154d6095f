namespace Cydemex.TalroZa.Server.Configuration.Management
{
    /// <summary>
    /// The TalroZa service instance that connections run on unless told otherwise.
    /// </summary>
    public static class DefaultInstanceConstraints
    {
        public const string DefaultInstanceName = "Default";
    }
}
