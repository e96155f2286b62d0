/*
 * Independent static helpers with no shared state: element-wise list cloning, comparison, joining
 * and splitting; locating the 32-bit Program Files folder; guessing a text file's encoding from
 * its first bytes; and a recursive, filtered copy of a file or folder. Copy calls itself for each
 * directory entry.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Runtime.CompilerServices;
using DotNet4Replacement;

namespace InstInterface
{
    public static class Utils
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<T> Clones<T>(List<T> source) where T : ICloneable
        {
            var result = new List<T>();
            foreach (var item in source)
            {
                result.Add((T)item.Clone());
            }
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool Compare<T>(List<T> source, List<T> target) where T : IComparable
        {
            // Two null lists are equal, while one null list is not.
            if (source == null) 
                return target == null;

            if (target == null) 
                return false;

            var result = true;

            if (source.Count != target.Count)
                return false;

            // Every pair is compared without stopping early, e.g. [1,2,3] against [1,5,3] is false
            // from the second pair alone.
            for (int i = 0; i < source.Count; i++)
            {
                result &= source[i].CompareTo(target[i]) == 0;
            }

            return result;
        } 

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string JoinToString<T>(List<T> source, string separator)
        {
            // Joins each element's ToString(), e.g. [1,2,3] with ", " gives "1, 2, 3".
            return string.Join(separator, source.ConvertAll(t => t.ToString()).ToArray());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> SplitToList(string source, string separator)
        {
            // Empty pieces are dropped, so "a;;b;" split on ";" yields [a, b].
            return new List<string>(source.Split(new[] { separator }, StringSplitOptions.RemoveEmptyEntries));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ProgramFilesx86()
        {
            // On a 64-bit system this reads ProgramFiles(x86); otherwise it reads ProgramFiles,
            // which is then the only Program Files folder.
            return Environment.GetEnvironmentVariable(OSVersionInfo.OSBits == OSVersionInfo.SoftwareArchitecture.Bit64
                       ? "ProgramFiles(x86)"
                       : "ProgramFiles");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Encoding DetectEncodingUtf8OrAnsi(string fileName)
        {
            Encoding encoding;
            var bytes = new byte[3];
            using (var stream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
            {
                // With fewer than three bytes read, the rest stay zero, so the default encoding is
                // chosen.
                stream.Read(bytes, 0, 3);

                // EF BB BF is the UTF-8 byte order mark; without it the system default ANSI code
                // page is assumed.
                if (bytes.Length > 2 && bytes[0] == 0xEF && bytes[1] == 0xBB && bytes[2] == 0xBF)
                {
                    encoding = Encoding.UTF8;
                }
                else
                {
                    encoding = Encoding.Default;
                }
            }

            return encoding;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Copy(string pathSource, string pathTarget, string hasExtensions, string notEndWith)
        {
            try
            {
                // Both filters are "|"-separated lists, and extensions need their dot, as in
                // ".dll|.exe", because they are matched exactly against Path.GetExtension.
                var hasExtensionsArray = new List<string>();
                if (!string.IsNullOrEmpty(hasExtensions))
                {
                    hasExtensionsArray.AddRange(hasExtensions.Split(new[] {"|"}, StringSplitOptions.RemoveEmptyEntries));
                }

                var notEndWithArray = new List<string>();
                if (!string.IsNullOrEmpty(notEndWith))
                {
                    notEndWithArray.AddRange(notEndWith.Split(new[] { "|" }, StringSplitOptions.RemoveEmptyEntries));
                }

                // This runs before the directory test, so a matching suffix skips a whole folder
                // as well as a single file.
                if (Linq.Any(notEndWithArray, pathSource.EndsWith))
                    return;

                if ((File.GetAttributes(pathSource) & FileAttributes.Directory) == FileAttributes.Directory)
                {
                    // Target folders are created even when none of their files pass the extension
                    // filter.
                    if (!Directory.Exists(pathTarget))
                    {
                        Directory.CreateDirectory(pathTarget);
                    }

                    string[] entries = Directory.GetFileSystemEntries(pathSource);
                    for (int i = 0; i <= entries.Length - 1; i++)
                    {
                        string entryPath = entries[i];
                        // Child targets are joined with a backslash, and the same filters are
                        // passed down.
                        Copy(entryPath, pathTarget + @"\" + Path.GetFileName(entryPath), hasExtensions, notEndWith);
                    }
                }
                else
                {
                    if (hasExtensionsArray.Count > 0)
                    {
                        // True when the extension equals any listed one, compared
                        // case-sensitively.
                        if (Linq.Aggregate(hasExtensionsArray, false, (current, ext) => current | Path.GetExtension(pathSource) == ext))
                        {
                            File.Copy(pathSource, pathTarget, true);
                        }
                    }
                    else
                    {
                        File.Copy(pathSource, pathTarget, true);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors at any depth reach the caller and stop the copy partway through.
                throw ex;
            }
        }
    }
}
