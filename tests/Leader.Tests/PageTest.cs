using AngleSharp.Dom;
using Bunit;
using Dapper;
using Leader.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Radzen;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Leader.Tests;

/// <summary>
/// Renders pages with the app's services over a fresh pair of stores.
/// </summary>
public abstract class PageTest : BunitContext
{
    protected readonly RobotResources res = new();

    protected PageTest()
    {
        var dir = Directory.CreateTempSubdirectory("leader").FullName;
        ConfigDb.FileName = Path.Combine(dir, "data.db");
        res.FileName = Path.Combine(dir, "Resources.resdb");
        JSInterop.Mode = JSRuntimeMode.Loose;
        Services.AddRadzenComponents();
        Services.AddHttpContextAccessor();
        Services.AddSingleton(res);
        Services.AddScoped<IViewLang, ViewLang>();
    }

    /// <summary>
    /// Clicks the button of element whose text (its caption or icon) contains text.
    /// </summary>
    protected static void Click(IElement element, string text)
    {
        element.QuerySelectorAll("button").First(b => b.TextContent.Contains(text)).Click();
    }

    /// <summary>
    /// Types texts into the inputs of a grid row, one by one; a null text leaves its input alone.
    /// </summary>
    protected static void Type(IRenderedComponent<IComponent> cut, int row, params string[] texts)
    {
        for (var i = 0; i < texts.Length; i++)
        {
            if (texts[i] != null)
                cut.FindAll("tbody tr")[row].QuerySelectorAll("input")[i].Change(texts[i]);
        }
    }

    protected static void Data(string sql, object param = null)
    {
        using var db = ConfigDb.Instance.OpenConfigDb;
        db.Execute(sql, param);
    }

    protected static List<T> DataRows<T>(string sql)
    {
        using var db = ConfigDb.Instance.OpenConfigDb;
        return db.Query<T>(sql).ToList();
    }
}
