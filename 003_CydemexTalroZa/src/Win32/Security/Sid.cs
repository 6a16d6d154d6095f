using System.Security.Principal;

namespace Cydemex.TalroZa.Win32.Security
{
    /// <summary>
    /// The security identifier of a Windows account
    /// </summary>
    public class Sid
    {
        private readonly SecurityIdentifier sid;

        public Sid(string accountName)
        {
            sid = (SecurityIdentifier)new NTAccount(accountName).Translate(typeof(SecurityIdentifier));
        }

        /// <summary>
        /// The binary form of the SID
        /// </summary>
        public byte[] SidArray
        {
            get
            {
                byte[] binary = new byte[sid.BinaryLength];
                sid.GetBinaryForm(binary, 0);
                return binary;
            }
        }
    }
}
