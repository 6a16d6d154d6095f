using System;

namespace Cydemex.TalroZa.Win32.Security
{
    /// <summary>
    /// A security descriptor in unmanaged memory, handed to native calls through
    /// SecurityDescriptorMarshaler
    /// </summary>
    public class SecurityDescriptor
    {
        public SecurityDescriptor(IntPtr ptr)
        {
            Ptr = ptr;
        }

        public IntPtr Ptr { get; private set; }
    }
}
