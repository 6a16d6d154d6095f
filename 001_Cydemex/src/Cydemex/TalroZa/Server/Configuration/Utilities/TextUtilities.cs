namespace Cydemex.TalroZa.Server.Configuration.Utilities
{
    internal static class TextUtilities
    {
        /// <summary>
        /// The password as it is shown: one asterisk per character.
        /// </summary>
        public static string PasswordEncode(string password)
        {
            return new string('*', password == null ? 0 : password.Length);
        }
    }
}
