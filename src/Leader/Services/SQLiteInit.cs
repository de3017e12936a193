using System.Data.SQLite;
using Dapper;

namespace Leader.Services;

public static class SQLiteInit
{
    public const string LangSchema = "CREATE TABLE IF NOT EXISTS Lang (Path TEXT NOT NULL, Name TEXT NOT NULL, LCID INTEGER NOT NULL, Text TEXT, PRIMARY KEY (Path, Name, LCID));";

    /// <summary>
    /// Opens the store in file, created on first use, and creates the tables of schema in it.
    /// </summary>
    public static SQLiteConnection OpenDb(string file, string schema = null)
    {
        var db = new SQLiteConnection($"URI=file:{Path.GetFullPath(file)};");
        db.Open();
        if (schema != null)
            db.Execute(schema);
        return db;
    }
}
