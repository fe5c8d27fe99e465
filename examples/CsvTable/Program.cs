// Example: loads an item sheet (CSV, header row first) into the game's SystemData_ItemTable and prints its rows.
// Usage: dotnet run --project examples/CsvTable [-- path/to/items.csv]   (default: items.csv beside the program)
using System;
using System.IO;

static class Program
{
    static int Main(string[] args)
    {
        string path = args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "items.csv");
        SystemData_ItemTable table = new SystemData_ItemTable();
        try
        {
            table.Load(File.ReadAllText(path));
        }
        catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is IndexOutOfRangeException || e is FormatException || e is OverflowException
            || e is Microsoft.VisualBasic.FileIO.MalformedLineException)
        {
            // The table reads its 42 columns by position: a short row or a non-number in a number column stops the load,
            // and so does a field whose quote is never closed.
            Console.Error.WriteLine("cannot load {0} as an item sheet (42 columns, header row first): {1}", path, e.Message);
            return 1;
        }

        Console.WriteLine("{0}: {1} rows", Path.GetFileName(path), table.NumRows());
        foreach (SystemData_ItemTable.Row row in table.GetRowList())
        {
            Console.WriteLine("{0} {1} ({2}/{3}) grade {4}, buy {5}, sell {6}, max {7}, prefab {8}, icon {9}, quests {10}",
                row.Index, row.Name, row.Category, row.Type, row.Grade, row.BuyPrice, row.SellPrice, row.MaxCount, row.Prefab, row.IconName, row.DropQuestIndex);
        }

        SystemData_ItemTable.Row revive = table.Find_Type("Revive");
        Console.WriteLine("Find_Type(\"Revive\"): {0}", revive != null ? revive.Name : "none");
        return 0;
    }
}
