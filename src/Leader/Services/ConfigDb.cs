using System.Data.SQLite;
using Dapper;
using Leader.Entity;

namespace Leader.Services;

/// <summary>
/// The data store: settings (ConfigRow), language texts (Lang) and the system's log (Log).
/// </summary>
public class ConfigDb
{
    public static string FileName { get; set; } = "data.db";

    public static ConfigDb Instance { get; } = new();

    const string Schema = SQLiteInit.LangSchema + """
        CREATE TABLE IF NOT EXISTS ConfigRow (Key1 TEXT NOT NULL, Key2 TEXT NOT NULL, Value TEXT, PRIMARY KEY (Key1, Key2));
        CREATE TABLE IF NOT EXISTS Log (ID INTEGER PRIMARY KEY AUTOINCREMENT, LogID TEXT, Time DATETIME, Message TEXT);
        """;

    public SQLiteConnection OpenConfigDb => SQLiteInit.OpenDb(FileName, Schema);

    /// <summary>
    /// Inserts row when oldrow is null, else updates the row stored under oldrow's keys; returns the stored row.
    /// </summary>
    public ConfigRow UpdateRow(ConfigRow row, ConfigRow oldrow)
    {
        using var db = OpenConfigDb;
        if (oldrow == null)
            db.Execute("INSERT INTO ConfigRow (Key1, Key2, Value) VALUES (@Key1, @Key2, @Value)", row);
        else
            db.Execute("UPDATE ConfigRow SET Key1 = @Key1, Key2 = @Key2, Value = @Value WHERE Key1 = @OldKey1 AND Key2 = @OldKey2",
                new { row.Key1, row.Key2, row.Value, OldKey1 = oldrow.Key1, OldKey2 = oldrow.Key2 });
        return db.QuerySingleOrDefault<ConfigRow>("SELECT * FROM ConfigRow WHERE Key1 = @Key1 AND Key2 = @Key2", row);
    }

    public void DeleteRow(ConfigRow row)
    {
        using var db = OpenConfigDb;
        db.Execute("DELETE FROM ConfigRow WHERE Key1 = @Key1 AND Key2 = @Key2", row);
    }
}
