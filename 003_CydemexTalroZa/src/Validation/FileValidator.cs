using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.Specialized;
using System.IO;

namespace Cydemex.TalroZa.Validation
{
    /// <summary>
    /// Blocks uploads by extension only; file content is never inspected.
    /// </summary>
    public static class FileValidator
    {
        static string[] extensionsNotAllowedToUpload =
        {
            ".exe",
            ".com",
            ".bat",
            ".cmd",
            ".vbs",
            ".lnk",
            ".pif",
            ".reg",
            ".scr",
            ".agdakorrigering"
        };

        public static string ExtensionsToReject
        {
            get
            {
                // Gives a readable list such as ".exe, .com, .bat".
                return
                 extensionsNotAllowedToUpload.Aggregate((ext1, ext2) => ext1 + ", " + ext2);
            }
        }

        /// <summary>
        /// Reject uploads of certain file types
        /// </summary>
        /// <param name="fileName">Name and attribute of file to check</param>
        /// <returns>True/false depending on whether we allow or not</returns>
        public static bool IsAllowedFileExtension(string fileName)
        {
            var extensionsNotAllowedToUploadInternal = new StringCollection();

            extensionsNotAllowedToUploadInternal.AddRange(extensionsNotAllowedToUpload);

            // The extension is lower-cased so ".EXE" is blocked too; a name without an extension
            // gives an empty string and is allowed.
            // Trailing dots and spaces are dropped first, as Windows drops them when it stores the file.
            string extension = Path.GetExtension(fileName.TrimEnd('.', ' ')).ToLower();

            return !extensionsNotAllowedToUploadInternal.Contains(extension);

        }

    }
}
