/*
 * Reads and writes "key=value" lines in a text file. On first access the whole file is loaded into
 * a cached StringBuilder; each lookup runs a per-key regex over it, and each write changes the
 * buffer and then writes the whole buffer back. The cache is never reloaded, so changes made to
 * the file by others after first access are not seen and are overwritten on the next write. A
 * missing file reads as empty and is created by the first write.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;

namespace Alvovio.VELMERIX.Reusables
{
    public class KeyValueBasedConfigurationFile
    {
        public KeyValueBasedConfigurationFile(string filePath)
        {
            _filePath = filePath;
        }

        public bool GetValue(string keyName, out string keyValue, string defaultValue = "", bool trimValue = true, bool ignoreCaseForSearchingKey = true)
        {
            keyValue = defaultValue;

            // On a miss the method returns false and keyValue keeps defaultValue.
            Match foundEntryInFile = FindConfigurationKeyEntry(keyName, ignoreCaseForSearchingKey);
            if (!foundEntryInFile.Success)
            {
                return false;
            }

            // Example: the line "  Port = 8080" matches as a whole, the text after '=' is " 8080",
            // and trimming gives "8080".
            keyValue = ExtractValue(foundEntryInFile.Value, trimValue);

            return true;
        }

        public void WriteValue(string keyName, string value, bool ignoreCaseForSearchingKey = true)
        {
            Match foundEntryInFile = FindConfigurationKeyEntry(keyName, ignoreCaseForSearchingKey);

            if (foundEntryInFile.Success)
            {
                // Only the first matching line is changed; later duplicates of the key stay as
                // they are.
                UpdateExistingValueInFile(keyName, value, foundEntryInFile);
            }
            else
            {
                WriteValueToEndOfFile(keyName, value);
            }
        }

        private StringBuilder FileContent
        {
            get
            {
                // Loaded only once, so every call after the first works on the in-memory copy.
                if (_fileContent != null)
                {
                    return _fileContent;
                }

                _fileContent = new StringBuilder();

                if (File.Exists(_filePath))
                {
                    _fileContent.Append(File.ReadAllText(_filePath));
                }

                return _fileContent;
            }

            set
            {
                _fileContent = value;
            }
        }

        private Match FindConfigurationKeyEntry(string keyName, bool ignoreCaseForSearchingKey)
        {
            string pattern = GetPatternToSearch(keyName);

            // Multiline makes ^ match at the start of every line, so a key is found on any line,
            // not only the first.
            RegexOptions regExOptions = RegexOptions.Multiline;

            if (ignoreCaseForSearchingKey)
            {
                regExOptions |= RegexOptions.IgnoreCase;
            }

            return Regex.Match(FileContent.ToString(), pattern, regExOptions);
        }

        private static string GetPatternToSearch(string keyName)
        {
            // The pattern allows spaces or tabs before the key and whitespace before '=', then
            // takes the rest of the line; "PortNumber=1" does not match key "Port", and neither
            // does "# Port=1".
            return string.Format("^[ \t]*{0}[\\s]*=[^\r\n]*", keyName);
        }

        private static string GetConfigurationKeyEntry(string keyName, string value)
        {
            return string.Format("{0}={1}", keyName, value);
        }

        private static string ExtractValue(string configurationKeyEntry, bool trimValue)
        {
            int assignementCharacterIndex = configurationKeyEntry.IndexOf('=');

            // A line ending in '=', such as "Key=", has no value and gives an empty string.
            if (configurationKeyEntry.Length <= (assignementCharacterIndex + 1))
            {
                return string.Empty;
            }

            string value = configurationKeyEntry.Substring(assignementCharacterIndex + 1);

            if (!trimValue)
            {
                return value;
            }

            return value.Trim();
        }

        private void UpdateExistingValueInFile(string keyName, string value, Match matchResult)
        {
            string existingValueInFile = FileContent.ToString(matchResult.Index, matchResult.Length);
            string newValueInFile = GetConfigurationKeyEntry(keyName, value);
            // Replacement is limited to the matched span, so identical text elsewhere is
            // untouched; the new entry drops the original spacing, so "  Port = 80" becomes
            // "Port=90".
            FileContent = FileContent.Replace(existingValueInFile, newValueInFile, matchResult.Index, existingValueInFile.Length);
            WriteToFile(FileContent);
        }

        private void WriteValueToEndOfFile(string keyName, string value)
        {
            string configurationKeyEntry = GetConfigurationKeyEntry(keyName, value);
            StringBuilder fileContent = FileContent;
            // A last line without a line break gets one, so the entry starts a line of its own.
            if (fileContent.Length > 0 && fileContent[fileContent.Length - 1] != '\n')
            {
                fileContent.AppendLine();
            }
            fileContent.AppendLine(configurationKeyEntry);
            WriteToFile(fileContent);
        }

        private void WriteToFile(StringBuilder fileContent)
        {
            // Replaces the whole file with the buffer, not only the changed line.
            File.WriteAllText(_filePath, fileContent.ToString());
        }

        private string _filePath;
        private StringBuilder _fileContent;
    }
}
