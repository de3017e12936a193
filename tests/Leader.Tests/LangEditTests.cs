/*
 * Tests the LangEdit page and the ViewLang lookup over two stores, the data store and the resource
 * store, each holding a Lang table keyed by Path, Name and LCID. The constructor seeds two active
 * languages and texts split across both stores, so the page starts with two keys. Stored reads a
 * store's Lang rows as one sorted string per row and disposes the connection it is given.
 */
using System.Globalization;
using System.Text;
using Bunit;
using Dapper;
using Leader.Razor;
using Leader.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.JSInterop;

namespace Leader.Tests;

public class LangEditTests : PageTest
{
    public LangEditTests()
    {
        // Two active cultures, so the grid gets a text column for each besides the default text.
        Data("INSERT INTO ConfigRow VALUES ('Languages', 'Actives', 'en-US,zh-TW')");
        // 1033 is the LCID of en-US; LCID 0 holds a key's default text.
        Data("INSERT INTO Lang VALUES ('/P', 'A', 1033, 'data A en'), ('/Q', 'B', 0, 'data B')");
        Res("INSERT INTO Lang VALUES ('/P', 'A', 0, 'res A')");
    }

    void Res(string sql)
    {
        using var db = res.OpenResourceDB();
        db.Execute(sql);
    }

    List<string> Stored(System.Data.IDbConnection db)
    {
        using (db)
            return db.Query<string>("SELECT Path || ' ' || Name || ' ' || LCID || ' ' || Text FROM Lang ORDER BY Path, Name, LCID").ToList();
    }

    IRenderedComponent<LangEdit> RenderPage()
    {
        var cut = Render<LangEdit>();
        cut.WaitForAssertion(() => Assert.Equal(2, cut.FindAll("tbody tr").Count));
        return cut;
    }

    [Fact]
    public void Load_shows_each_key_of_both_stores_and_switches_hide_language_columns()
    {
        // A text in both stores shows once, the data store's, as the views read it.
        Res("INSERT INTO Lang VALUES ('/P', 'A', 1033, 'res A en')");
        var cut = RenderPage();
        // Path descending: /Q first.
        Assert.Contains("data B", cut.FindAll("tbody tr")[0].TextContent);
        Assert.Contains("res A", cut.FindAll("tbody tr")[1].TextContent);
        Assert.Contains("data A en", cut.FindAll("tbody tr")[1].TextContent);
        Assert.Equal(7, cut.FindAll("thead th").Count);

        Click(cut.Find(".rz-custom-header"), CultureInfo.GetCultureInfo("zh-TW").NativeName);
        // Switching zh-TW off in the header must remove exactly one column.
        Assert.Equal(6, cut.FindAll("thead th").Count);
    }

    [Fact]
    public void Save_sends_each_text_to_its_store_and_moves_a_renamed_key()
    {
        var cut = RenderPage();
        Click(cut.FindAll("tbody tr")[1], "edit");
        // Column 1 is Name; input 2 is the default (LCID 0) text and input 4 the zh-TW text, while
        // the en-US text is left as it is.
        Type(cut, 1, null, "A2", "res A2", null, "zh A2");
        Click(cut.FindAll("tbody tr")[1], "save");

        // The default text stays in the resource store it came from, now under the new name.
        Assert.Equal(new[] { "/P A2 0 res A2" }, Stored(res.OpenResourceDB()));
        // The new zh-TW text (LCID 1028) goes to the data store, and the data store's en-US text
        // moves to A2 with the rest of the key.
        Assert.Equal(new[] { "/P A2 1028 zh A2", "/P A2 1033 data A en", "/Q B 0 data B" }, Stored(ConfigDb.Instance.OpenConfigDb));
    }

    [Fact]
    public void Add_creates_a_key_and_delete_removes_one_from_both_stores()
    {
        var cut = RenderPage();
        Click(cut.Find(".rz-custom-header"), "Add");
        // A new key's default text goes to the data store.
        Type(cut, 0, "/N", "K", "new");
        Click(cut.FindAll("tbody tr")[0], "save");

        // With the added row shown first, row 2 is /P A, whose texts sit in both stores, so the
        // delete must clear both.
        Click(cut.FindAll("tbody tr")[2], "delete");
        cut.Render(); // the page's refresh loop renders the opened popup
        Click(cut.Find(".rz-card"), "Delete");

        Assert.Empty(Stored(res.OpenResourceDB()));
        Assert.Equal(new[] { "/N K 0 new", "/Q B 0 data B" }, Stored(ConfigDb.Instance.OpenConfigDb));
    }

    [Fact]
    public void Options_download_the_resource_store_and_export_then_import_data_Lang()
    {
        var files = new Dictionary<string, byte[]>();
        // Records each download's file name and bytes; the stream handed over is expected to be a
        // MemoryStream.
        JSInterop.SetupVoid("downloadFile", call =>
        {
            var stream = ((DotNetStreamReference)call.Arguments[1]).Stream;
            files[(string)call.Arguments[0]] = ((MemoryStream)stream).ToArray();
            return true;
        }).SetVoidResult();
        var cut = RenderPage();
        Click(cut.Find(".rz-custom-header"), "Settings");
        cut.Render();
        // The first button downloads the resource store and the second exports the data store's
        // Lang rows as data.Lang.json.
        Click(cut.Find(".rz-card"), "下載");
        Click(cut.Find(".rz-card"), "匯出");

        // Every SQLite database file starts with the header "SQLite format 3".
        Assert.StartsWith("SQLite format 3", Encoding.ASCII.GetString(files["Resources.resdb"]));
        var exported = Stored(ConfigDb.Instance.OpenConfigDb);
        // Empty Lang, then upload the exported file: the same rows must come back.
        Data("DELETE FROM Lang");
        cut.FindComponent<InputFile>().UploadFiles(InputFileContent.CreateFromBinary(files["data.Lang.json"], "data.Lang.json"));
        Assert.Equal(exported, Stored(ConfigDb.Instance.OpenConfigDb));
    }

    [Fact]
    public void View_texts_fall_back_to_the_default_text_then_the_name()
    {
        Res("INSERT INTO Lang VALUES ('/V', 'Hello', 1033, 'Hello en'), ('/V', 'Bye', 0, 'bye')");
        Data("INSERT INTO Lang VALUES ('/V', 'Hello', 0, 'hello')");
        var culture = CultureInfo.CurrentUICulture;
        // Lookups read CurrentUICulture, so it is set to en-US (1033) here and restored in finally
        // for later tests.
        CultureInfo.CurrentUICulture = CultureInfo.GetCultureInfo("en-US");
        try
        {
            IViewLang lang = new ViewLang(res) { Path = "/V" };
            // Hello gets the resource store's en-US text over the data store's default because the
            // culture is tried before LCID 0; Bye falls back to its default text, and None to its
            // own name.
            Assert.Equal(("Hello en", "bye", "None"), (lang["Hello"], lang["Bye"], lang["None"]));
        }
        finally
        {
            CultureInfo.CurrentUICulture = culture;
        }
    }
}
