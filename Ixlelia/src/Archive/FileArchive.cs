using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace Ixlelia.Archive
{
    public enum FileArchiveParams { Read, Write }

    /// <summary>
    /// The game's text layout for galaxy files: TXT on the first line, then one "name value" line
    /// each, nested records indented one tab. Each call reads or writes the next line, so reads
    /// must come in the order of the writes.
    /// </summary>
    public class FileArchive : IDisposable
    {
        const string Header = "TXT";

        string fileName;
        StreamWriter writer;
        string[] lines;
        int lineIndex;
        int depth;

        public FileArchive(string fileName, FileArchiveParams mode)
        {
            this.fileName = fileName;
            if (mode == FileArchiveParams.Write)
            {
                writer = new StreamWriter(fileName);
                writer.WriteLine(Header);
            }
            else
            {
                lines = File.ReadAllLines(fileName);
                if (lines.Length == 0 || lines[0] != Header)
                {
                    throw Fail("not a text archive, expected " + Header);
                }
                lineIndex = 1;
            }
        }

        bool IsReading
        {
            get { return writer == null; }
        }

        /// <summary>
        /// Starts a nested record: writes or reads its name alone on a line; what follows up to
        /// EndRecord is indented one tab more.
        /// </summary>
        public void BeginRecord(string name)
        {
            if (IsReading)
            {
                if (ReadValue(name) != null)
                {
                    throw Fail("expected the record " + name);
                }
            }
            else
            {
                WriteValue(name, null);
            }
            depth++;
        }

        public void EndRecord()
        {
            depth--;
        }

        public void Write(string name, string value)
        {
            WriteValue(name, "\"" + value + "\"");
        }

        public void Write(string name, bool value)
        {
            WriteValue(name, value ? "TRUE" : "FALSE");
        }

        public void Write(string name, int value)
        {
            WriteValue(name, value.ToString(CultureInfo.InvariantCulture));
        }

        public void Write(string name, float value)
        {
            // Through double, so the six decimals hold the float's own digits.
            WriteValue(name, ((double)value).ToString("F6", CultureInfo.InvariantCulture));
        }

        public string ReadString(string name)
        {
            string value = ReadValue(name);
            if (value == null || value.Length < 2 || value[0] != '"' || value[value.Length - 1] != '"')
            {
                throw Fail("expected a quoted string");
            }
            return value.Substring(1, value.Length - 2);
        }

        public bool ReadBool(string name)
        {
            string value = ReadValue(name);
            if (value != "TRUE" && value != "FALSE")
            {
                throw Fail("expected TRUE or FALSE");
            }
            return value == "TRUE";
        }

        public int ReadInt(string name)
        {
            int value;
            if (!int.TryParse(ReadValue(name), NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
            {
                throw Fail("expected a whole number");
            }
            return value;
        }

        public float ReadFloat(string name)
        {
            float value;
            if (!float.TryParse(ReadValue(name), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
            {
                throw Fail("expected a number");
            }
            return value;
        }

        /// <summary>
        /// A count line, then one record of the given name for each item.
        /// </summary>
        public void WriteList<T>(string name, ICollection<T> items, Action<FileArchive, T> write)
        {
            Write(name + "Count", items.Count);
            foreach (T item in items)
            {
                BeginRecord(name);
                write(this, item);
                EndRecord();
            }
        }

        public List<T> ReadList<T>(string name, Func<FileArchive, T> read)
        {
            int count = ReadInt(name + "Count");
            List<T> items = new List<T>();
            for (int i = 0; i < count; i++)
            {
                BeginRecord(name);
                items.Add(read(this));
                EndRecord();
            }
            return items;
        }

        void WriteValue(string name, string value)
        {
            writer.WriteLine(new string('\t', depth) + name + (value != null ? " " + value : ""));
        }

        /// <summary>
        /// Takes the next line, which must be the given name at the current depth, and returns
        /// what follows the name (null when nothing does).
        /// </summary>
        string ReadValue(string name)
        {
            if (lineIndex >= lines.Length)
            {
                lineIndex++;
                throw Fail("unexpected end of file, expected " + name);
            }
            string expected = new string('\t', depth) + name;
            string line = lines[lineIndex++];
            if (line == expected)
            {
                return null;
            }
            if (!line.StartsWith(expected + " ", StringComparison.Ordinal))
            {
                throw Fail("expected " + name);
            }
            return line.Substring(expected.Length + 1);
        }

        InvalidDataException Fail(string message)
        {
            int number = Math.Max(lineIndex, 1);
            string line = lines != null && number <= lines.Length ? ": '" + lines[number - 1].Trim() + "'" : "";
            return new InvalidDataException(string.Format("{0}, line {1}: {2}{3}", fileName, number, message, line));
        }

        #region IDisposable Members

        public void Dispose()
        {
            if (writer != null)
            {
                writer.Dispose();
            }
        }

        #endregion
    }
}
