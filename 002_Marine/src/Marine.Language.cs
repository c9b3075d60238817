// Marine.Language
using Sce.PlayStation.Core;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Marine
{

    /// <summary>
    /// Holds the current language and a key-to-text table read from a UTF-16 file under
    /// /Application/Data/. In that file, keys and texts alternate as tokens split on newlines,
    /// carriage returns and tabs.
    /// </summary>
    public static class Language
    {
        public static LanguageID ID = LanguageID.English;
        public static Dictionary<string, string> Words = new Dictionary<string, string>();
        public static void LoadFromFile(LanguageID newID, string filePath) {
            ID = newID;
            // Clearing first lets a reload replace the previous language entirely.
            Words.Clear();
            string path = System.IO.Path.Combine("/Application/Data/", filePath);
            string text;
            using (StreamReader streamReader = new StreamReader(path, Encoding.GetEncoding("utf-16"))) {
                text = streamReader.ReadToEnd();
            }
            char[] separator = new char[]{
                '\n',
                '\r',
                '\t'
            };
            string[] array = text.Split(separator, StringSplitOptions.RemoveEmptyEntries);
            int num = 0;
            // The loop stops before the last token, so a key with no text after it is dropped.
            while (num < array.Length - 1) {
                // A token starting with two slashes is a comment and is skipped.
                if (array[num].StartsWith("//", StringComparison.Ordinal)) {
                    num++;
                }
                else {
                    // Dictionary.Add throws on a repeated key, so a duplicate key in the file
                    // aborts loading.
                    Words.Add(array[num], array[num + 1]);
                    num += 2;
                }
            }
        }
    }

}
