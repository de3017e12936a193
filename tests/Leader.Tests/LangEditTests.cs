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
        Data("INSERT INTO ConfigRow VALUES ('Languages', 'Actives', 'en-US,zh-TW')");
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
    public void View_texts_fall_back_to_the_default_text_then_the_name()
    {
        Res("INSERT INTO Lang VALUES ('/V', 'Hello', 1033, 'Hello en'), ('/V', 'Bye', 0, 'bye')");
        Data("INSERT INTO Lang VALUES ('/V', 'Hello', 0, 'hello')");
        var culture = CultureInfo.CurrentUICulture;
        CultureInfo.CurrentUICulture = CultureInfo.GetCultureInfo("en-US");
        try
        {
            IViewLang lang = new ViewLang(res) { Path = "/V" };
            Assert.Equal(("Hello en", "bye", "None"), (lang["Hello"], lang["Bye"], lang["None"]));
        }
        finally
        {
            CultureInfo.CurrentUICulture = culture;
        }
    }
}
