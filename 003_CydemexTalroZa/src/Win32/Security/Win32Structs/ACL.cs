/*
 * Holds an access control list header in a layout the marshaler can size.
 */
using System;
using System.Runtime.InteropServices;
using Cydemex.TalroZa.Utilities.Win32;

namespace Cydemex.TalroZa.Win32.Security.Win32Structs
{
    public struct ACL
    {
        public AclRevision AclRevision;

        public byte Sbz1;

        public UInt16 AclSize;

        public UInt16 AceCount;

        public UInt16 Sbz2;

        /// <summary>
        /// Unmanaged byte size of these fields only, computed once when the type initializes.
        /// </summary>
        public static readonly Int32 SizeOf = Marshal.SizeOf(typeof(ACL));
    }
}
