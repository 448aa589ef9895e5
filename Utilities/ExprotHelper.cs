/*
 * Exports a list for Excel: writes each item's public properties, one row per item under a header
 * row of property names, as a CSV file (UTF-8 with BOM, so Excel reads Chinese text) named after the
 * title and the time, in the user's Documents folder. Returns the file's path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace Utilities
{
    public static class ExprotHelper
    {
        /// <param name="n">The caller's sheet number; a CSV file has a single sheet, so it is not used.</param>
        public static string ExportToExcelTemp<T>(IEnumerable<T> list, string title, int n)
        {
            PropertyInfo[] props = typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance);
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(string.Join(",", props.Select(p => Cell(p.Name))));
            foreach (T item in list)
            {
                sb.AppendLine(string.Join(",", props.Select(p => Cell(Convert.ToString(p.GetValue(item, null))))));
            }
            string dir = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            string path = Path.Combine(dir, title + DateTime.Now.ToString("yyyyMMddHHmmss") + ".csv");
            File.WriteAllText(path, sb.ToString(), new UTF8Encoding(true));
            return path;
        }

        private static string Cell(string text)
        {
            if (text == null)
                return "";
            if (text.IndexOfAny(new[] { ',', '"', '\r', '\n' }) >= 0)
                return "\"" + text.Replace("\"", "\"\"") + "\"";
            return text;
        }
    }
}
