namespace Cydemex.TalroZa.Utilities.Win32
{
    /// <summary>
    /// The ACE types of the Windows security API (one byte in ACE_HEADER)
    /// </summary>
    public enum AceType : byte
    {
        AccessAllowed = 0,
        AccessDenied = 1,
        SystemAudit = 2,
        SystemAlarm = 3
    }

    [System.Flags]
    public enum AceFlags : byte
    {
        None = 0,
        ObjectInherit = 0x01,
        ContainerInherit = 0x02,
        NoPropagateInherit = 0x04,
        InheritOnly = 0x08,
        Inherited = 0x10,
        SuccessfulAccess = 0x40,
        FailedAccess = 0x80
    }

    public enum AclRevision : byte
    {
        Revision = 2,
        RevisionDS = 4
    }
}
