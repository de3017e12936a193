using System.Data.SQLite;
using System.Globalization;
using Dapper;

namespace Leader.Services;

/// <summary>
/// The resource store (Resources.resdb) and the languages the texts are kept in.
/// </summary>
public class RobotResources
{
    public string FileName { get; set; } = "Resources.resdb";

    public SQLiteConnection OpenResourceDB()
    {
        return SQLiteInit.OpenDb(FileName, SQLiteInit.LangSchema);
    }

    public LanguageList Languages { get; } = new();

    public class LanguageList
    {
        /// <summary>
        /// The cultures named in the setting Languages/Actives, e.g. "en-US,zh-TW".
        /// </summary>
        public IEnumerable<CultureInfo> Actives
        {
            get
            {
                using var db = ConfigDb.Instance.OpenConfigDb;
                var names = db.QuerySingleOrDefault<string>("SELECT Value FROM ConfigRow WHERE Key1 = @Key1 AND Key2 = @Key2",
                    new { Key1 = "Languages", Key2 = "Actives" });
                return (names ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                    .Select(CultureInfo.GetCultureInfo).ToList();
            }
        }
    }

    public class LangTable : ViewLangExtensions.LangRow
    {
    }
}
