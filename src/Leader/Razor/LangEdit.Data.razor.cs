/*
 * Lets the user edit localized texts kept in two SQLite stores: the resource database and the data
 * database, which is attached to it for reading. Loading builds one grid row per (Path, Name) key
 * from the union of both stores, and nests that key's per-LCID texts in its rows dictionary.
 * Editing stores a deep copy in rows_bak so that cancelling can restore the row. Saving and
 * deleting write to both stores. The download, export and import actions move the resource file or
 * the data store's Lang table through the browser.
 */
using System.Data;
using System.Data.SQLite;
using System.Globalization;
using System.Linq.Expressions;
using System.Text;
using System.Text.Json;
using BlazorBootstrap;
using Dapper;
using Leader.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.JSInterop;
using Radzen;
using Radzen.Blazor;
using Radzen.Blazor.Rendering;
namespace Leader.Razor;

public partial class LangEdit
{
    [Inject] private IViewLang lang { get; set; } = null!;
    [Inject] private RobotResources res { get; set; } = null!;

    Dictionary<int, bool> lang_visible = new Dictionary<int, bool>();
    /// <summary>
    /// Keyed by the edited row object itself. A missing entry tells CancelEditRow that the row was
    /// newly added rather than edited.
    /// </summary>
    Dictionary<LangRow, LangRow> rows_bak = new();

    public class LangRow : ViewLangExtensions.LangRow
    {
        public int IsRes { get; set; }

        public Dictionary<int, LangRow> rows = null!;
        /// <summary>
        /// MemberwiseClone alone would share the rows dictionary, so a new dictionary is built and
        /// each per-language row is copied as well; text edits made during editing then never reach
        /// the backup.
        /// </summary>
        public LangRow Clone()
        {
            var ret = (LangRow)this.MemberwiseClone();
            ret.rows = new Dictionary<int, LangRow>();
            foreach (var pair in rows)
                ret.rows[pair.Key] = (LangRow)pair.Value.MemberwiseClone();
            return ret;
        }
    }
    public override bool IsPage { get; set; }

    IEnumerable<CultureInfo> GetCultures()
    {
        // LCID 127 is the invariant culture, used for the text without a language. It comes before
        // the active languages.
        yield return CultureInfo.GetCultureInfo(lcid_null);

        foreach (var p in this.res.Languages.Actives)
            yield return p;
    }

    bool allowFiltering;


    List<LangRow> rowsData = null!;
    List<string> rowsPath = null!;
    const int lcid_null = 127;

    protected override async Task _OnLoadData(LoadDataArgs e)
    {
        await Task.CompletedTask;

        string db_name;
        // The Substring skips this prefix and drops the final character; for example,
        // "URI=file:a.db;" (length 14) gives Substring(9, 4), which is "a.db".
        var i = "URI=file:".Length;
        using (var con = SQLiteInit.OpenDb(ConfigDb.FileName)!)
        {
            db_name = con.ConnectionString.Substring(i, con.ConnectionString.Length - i - 1);
        }

        using var db = res.OpenResourceDB()!;
        // Attaching makes the data store readable as data_db.Lang, so one query can UNION both
        // stores.
        db.Execute("ATTACH DATABASE @db_name as 'data_db'", new { db_name });

        var sql = new StringBuilder($"""
            SELECT * FROM (
            SELECT Path, Name FROM Lang UNION
            SELECT Path, Name FROM data_db.Lang) 
            """);
        // This string is not passed to Sql_Load, so the count covers every key in both stores.
        var sqlCount = $"""
            SELECT COUNT(*) FROM (
            SELECT * FROM (
            SELECT Path, Name FROM Lang UNION
            SELECT Path, Name FROM data_db.Lang))
            """;
        ComponentBaseEx.Sql_Load(e, sql, nameof(RobotResources.LangTable.Path), true, SortOrder.Descending);

        rowsData = db.Query<LangRow>(sql.ToString()).ToList();
        rowsCount = db.ExecuteScalar<int>(sqlCount);
        rowsPath = db.Query<string>($"""
            SELECT * FROM (
            SELECT Path FROM Lang UNION
            SELECT Path FROM data_db.Lang) 
            """).ToList();

        // Semicolons are removed so the page query can be nested as a subquery inside the IN
        // clause below.
        sql.Replace(';', ' ');
        // IsRes marks the source of each text: 1 for the resource store, 0 for the data store.
        // A text in both stores is taken from the data store, as ViewLang reads it.
        var rows = db.Query<LangRow>($"""
            SELECT * FROM (
            SELECT *, 1 as IsRes FROM Lang UNION
            SELECT *, 0 as IsRes FROM data_db.Lang)
            WHERE (Path, Name) IN ({sql})
            """);
        // Because DistinctBy leaves one text per LCID, ToDictionary cannot meet a duplicate key.
        foreach (var row in rowsData)
            row.rows = rows.Where(x => x.Path == row.Path && x.Name == row.Name).OrderBy(x => x.IsRes).DistinctBy(x => x.LCID).ToDictionary(x => x.LCID);
    }

    const string UpsertLang = "INSERT OR REPLACE INTO Lang (Path, Name, LCID, Text) VALUES (@Path, @Name, @LCID, @Text)";

    async Task AddRow()
    {
        // A new row has no rows_bak entry, so cancelling removes it from the list.
        var row = new LangRow() { Path = "", Name = "", rows = new() };
        rowsData.Insert(0, row);
        await RefreshDataAsync(false);
        await dataGrid.EditRow(row);
    }
    Task CancelEditRow(LangRow row)
    {
        dataGrid.CancelEditRow(row);
        if (rows_bak.TryGetValue(row, out var old))
        {
            rows_bak.Remove(row);
            rowsData.Replace(row, old);
        }
        else
        {
            rowsData.Remove(row);
        }

        return RefreshDataAsync(false);
    }
    Task EditRow(LangRow row)
    {
        rows_bak[row] = row.Clone();
        return dataGrid.EditRow(row);
    }
    /// <summary>
    /// A text whose row came from the resource store goes back there, every other text to the data store;
    /// a changed Path or Name moves the key in both stores.
    /// </summary>
    async Task SaveRow(LangRow row)
    {
        // oldrow is null for a newly added row, so no rename happens for it.
        rows_bak.TryGetValue(row, out var oldrow);
        try
        {
            using var data = ConfigDb.Instance.OpenConfigDb;
            using var resdb = res.OpenResourceDB();
            if (oldrow != null && (oldrow.Path != row.Path || oldrow.Name != row.Name))
            {
                // The rename runs before the upserts so that the texts below land on the new key.
                foreach (var db in new[] { data, resdb })
                    db.Execute("UPDATE Lang SET Path = @Path, Name = @Name WHERE Path = @OldPath AND Name = @OldName",
                        new { row.Path, row.Name, OldPath = oldrow.Path, OldName = oldrow.Name });
            }
            // Texts left null are skipped; saving never deletes a text.
            foreach (var pair in row.rows.Where(x => x.Value.Text != null))
            {
                (pair.Value.IsRes == 1 ? resdb : data).Execute(UpsertLang,
                    new { row.Path, row.Name, LCID = pair.Key, pair.Value.Text });
            }
            rows_bak.Remove(row);

            // Leaves edit mode while keeping the edited values in the row.
            dataGrid.CancelEditRow(row);
            await RefreshDataAsync(false);
        }
        catch (Exception ex)
        {
            msg_err(ex);
        }
    }
    async Task DeleteRow(LangRow row)
    {
        try
        {
            using var data = ConfigDb.Instance.OpenConfigDb;
            using var resdb = res.OpenResourceDB();
            // The key is removed from both stores, whichever one it came from.
            foreach (var db in new[] { data, resdb })
                db.Execute("DELETE FROM Lang WHERE Path = @Path AND Name = @Name", new { row.Path, row.Name });
            rowsData.Remove(row);

            await RefreshDataAsync(false);
        }
        catch (Exception ex)
        {
            msg_err(ex);
        }
    }

    async Task Download(string name, Func<byte[]> content)
    {
        try
        {
            // Sends the bytes as a stream to the JavaScript function downloadFile. The content
            // delegate runs here, inside the try, so a read or query error is reported through
            // msg_err.
            using var stream = new DotNetStreamReference(new MemoryStream(content()));
            await js.InvokeVoidAsync("downloadFile", name, stream);
        }
        catch (Exception ex)
        {
            msg_err(ex);
        }
    }

    Task DownloadResources() => Download("Resources.resdb", () => File.ReadAllBytes(res.FileName));

    Task ExportLang() => Download("data.Lang.json", () =>
    {
        using var db = ConfigDb.Instance.OpenConfigDb;
        // Only the data store's texts are exported, not those in the resource file.
        return JsonSerializer.SerializeToUtf8Bytes(db.Query<ViewLangExtensions.LangRow>("SELECT Path, Name, LCID, Text FROM Lang"));
    });

    /// <summary>
    /// Writes the rows of an exported data.Lang.json into the data store; a row with the same key is replaced.
    /// </summary>
    async Task ImportLang(InputFileChangeEventArgs e)
    {
        try
        {
            // 64 << 20 is 64 MiB, the largest file accepted; a bigger file throws, and msg_err
            // reports it.
            var rows = await JsonSerializer.DeserializeAsync<List<ViewLangExtensions.LangRow>>(e.File.OpenReadStream(64 << 20));
            using var db = ConfigDb.Instance.OpenConfigDb;
            // Dapper runs the upsert once per row; the transaction keeps either all of the rows or
            // none of them.
            using var transaction = db.BeginTransaction();
            db.Execute(UpsertLang, rows, transaction);
            transaction.Commit();

            await RefreshDataAsync();
        }
        catch (Exception ex)
        {
            msg_err(ex);
        }
    }

    RadzenPopup options_popup;
    RadzenButton options_button;
    DeletePopup delete_popup;
}
