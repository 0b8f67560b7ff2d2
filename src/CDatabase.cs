using System.Collections.Generic;
using System.IO;

namespace WelneZa
{
    /// <summary>
    /// Reads the data file: "[SECTION]" lines open a section, every other line is one entry whose
    /// fields are split by '|' with the id first. Lines starting with '#' are comments.
    /// </summary>
    public class CDatabase
    {
        private Dictionary<string, Dictionary<int, string[]>> sections = new Dictionary<string, Dictionary<int, string[]>>();

        public CDatabase(string filepath)
        {
            Dictionary<int, string[]> section = null;
            foreach (string s in File.ReadAllLines(filepath))
            {
                string ln = s.Trim();
                if (ln.Length == 0 || ln.StartsWith("#"))
                    continue;

                if (ln.StartsWith("["))
                {
                    section = new Dictionary<int, string[]>();
                    sections[ln.Trim('[', ']')] = section;
                    continue;
                }

                string[] f = ln.Split('|');
                section[int.Parse(f[0])] = f;
            }
        }

        /// <summary>
        /// The entry's fields, or null when the section or the id is not there.
        /// </summary>
        public string[] DB_GetRow(string section, int id)
        {
            Dictionary<int, string[]> rows;
            string[] f;
            if (sections.TryGetValue(section, out rows) && rows.TryGetValue(id, out f))
                return f;
            return null;
        }

        public IEnumerable<string[]> DB_GetRows(string section)
        {
            Dictionary<int, string[]> rows;
            if (sections.TryGetValue(section, out rows))
                return rows.Values;
            return new string[0][];
        }

        /// <summary>
        /// The second field (text or name) of an entry; a missing entry shows as "#id".
        /// </summary>
        public string DB_GetStr(string section, int id)
        {
            string[] f = DB_GetRow(section, id);
            if (f == null || f.Length < 2)
                return "#" + id;
            return f[1];
        }
    }
}
