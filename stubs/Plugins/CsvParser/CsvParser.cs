// Stand-in for the C2TPro CSV plug-in: CsvParser.Parse (RFC 4180, via Microsoft.VisualBasic.FileIO.TextFieldParser).
using System.Collections.Generic;
using System.IO;
using Microsoft.VisualBasic.FileIO;

namespace C2TPro
{
    public static class CsvParser
    {
        /// <summary>Splits CSV text into rows of fields (quoted fields may hold commas, quotes and line breaks).
        /// Blank lines and trailing rows whose fields are all empty are dropped.</summary>
        public static string[][] Parse(string csv)
        {
            List<string[]> rows = new List<string[]>();
            if (string.IsNullOrEmpty(csv)) return rows.ToArray();
            if (csv[0] == '\uFEFF') csv = csv.Substring(1);
            using (TextFieldParser parser = new TextFieldParser(new StringReader(csv)))
            {
                parser.TextFieldType = FieldType.Delimited;
                parser.SetDelimiters(",");
                parser.HasFieldsEnclosedInQuotes = true;
                parser.TrimWhiteSpace = false;
                while (!parser.EndOfData)
                {
                    string[] fields = parser.ReadFields();
                    if (fields != null) rows.Add(fields);
                }
            }
            while (rows.Count > 0 && System.Array.TrueForAll(rows[rows.Count - 1], f => f.Length == 0)) rows.RemoveAt(rows.Count - 1);
            return rows.ToArray();
        }
    }
}
