/*
 * Exercises the AppSettingsEdit grid page over a fresh data store: adding a row, editing with
 * cancel, deleting through the popup, and a save that fails. Rows are seeded straight into
 * ConfigRow and read back sorted by Key1, so each test compares what the page actually stored.
 */
using Bunit;
using Leader.Entity;
using Leader.Razor;

namespace Leader.Tests;

public class AppSettingsEditTests : PageTest
{
    List<ConfigRow> Stored() => DataRows<ConfigRow>("SELECT * FROM ConfigRow ORDER BY Key1");

    IRenderedComponent<AppSettingsEdit> RenderWith(params string[] keys)
    {
        foreach (var key in keys)
            Data("INSERT INTO ConfigRow VALUES (@key, 'k2', @value)", new { key, value = key + "-v" });
        var cut = Render<AppSettingsEdit>();
        // An empty grid still shows one body row, hence the max with 1; waiting lets the page's
        // load finish before the test acts.
        cut.WaitForAssertion(() => Assert.Equal(Math.Max(keys.Length, 1), cut.FindAll("tbody tr").Count));
        return cut;
    }

    [Fact]
    public void Add_then_save_stores_the_row()
    {
        var cut = RenderWith();
        Click(cut.Find(".rz-data-grid"), "Add");
        Type(cut, 0, "Languages", "Actives", "en-US");
        Click(cut.FindAll("tbody tr")[0], "save");

        var row = Assert.Single(Stored());
        Assert.Equal(("Languages", "Actives", "en-US"), (row.Key1, row.Key2, row.Value));
    }

    [Fact]
    public void Edit_saves_changed_keys_and_cancel_restores()
    {
        var cut = RenderWith("a");
        Click(cut.Find("tbody tr"), "edit");
        // Only Key1 is changed before cancel, and cancel must put "a" back into the first input.
        Type(cut, 0, "b");
        Click(cut.Find("tbody tr"), "cancel");
        Assert.Equal("a", cut.Find("tbody tr input").GetAttribute("value"));

        Click(cut.Find("tbody tr"), "edit");
        // A null leaves Key2 as k2; the save must update the row under its old keys, so one row
        // (b, k2, new) remains instead of a second row.
        Type(cut, 0, "b", null, "new");
        Click(cut.Find("tbody tr"), "save");

        var row = Assert.Single(Stored());
        Assert.Equal(("b", "k2", "new"), (row.Key1, row.Key2, row.Value));
    }

    [Fact]
    public async Task Popup_deletes_the_row_whose_button_opened_it()
    {
        var cut = RenderWith("a", "b");
        // Key1 descending: "b" is the first row, "a" the second.
        Click(cut.FindAll("tbody tr")[1], "delete");
        cut.Render(); // the page's refresh loop renders the opened popup
        Click(cut.Find(".rz-card"), "Close");
        await cut.InvokeAsync(cut.FindComponent<DeletePopup>().Instance.OnClose); // Radzen's script answers the close
        // Closing the popup without deleting keeps both rows.
        Assert.Equal(2, Stored().Count);

        Click(cut.FindAll("tbody tr")[1], "delete");
        cut.Render(); // the page's refresh loop renders the opened popup
        Click(cut.Find(".rz-card"), "Delete");
        Assert.Equal("b", Assert.Single(Stored()).Key1);
        cut.WaitForAssertion(() => Assert.Single(cut.FindAll("tbody tr")));
    }

    [Fact]
    public void Failing_save_shows_a_toast()
    {
        var cut = RenderWith("a");
        Click(cut.Find(".rz-data-grid"), "Add");
        Type(cut, 0, "a", "k2");
        // These are the seeded row's keys, so the insert breaks the (Key1, Key2) primary key; the
        // SQLite error text must reach a toast while the stored value stays a-v.
        Click(cut.FindAll("tbody tr")[0], "save");

        Assert.Contains("UNIQUE", cut.Find(".toast").TextContent);
        Assert.Equal("a-v", Assert.Single(Stored()).Value);
    }
}
