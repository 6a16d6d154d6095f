/*
 * Holds an access control entry header in a layout the marshaler can size.
 */
using System;
using System.Runtime.InteropServices;
using Cydemex.TalroZa.Utilities.Win32;

namespace Cydemex.TalroZa.Win32.Security.Win32Structs
{
    public struct ACE_HEADER
    {
        public AceType AceType;

        public AceFlags AceFlags;

        public UInt16 AceSize;

        /// <summary>
        /// Unmanaged byte size of this struct, computed once when the type initializes.
        /// </summary>
        public static readonly int SizeOf = Marshal.SizeOf(typeof(ACE_HEADER));
    }
}
