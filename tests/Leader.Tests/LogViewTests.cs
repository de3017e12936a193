/*
 * Checks that LogView lists log rows newest first, filtered by the logID query string when it is
 * given. The three seeded rows include two with LogID A.
 */
using Bunit;
using Leader.Razor;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;

namespace Leader.Tests;

public class LogViewTests : PageTest
{
    public LogViewTests()
    {
        Data("INSERT INTO Log (LogID, Time, Message) VALUES ('A', '2026-01-01 10:00:00', 'a1'), ('B', '2026-01-01 11:00:00', 'b1'), ('A', '2026-01-01 12:00:00', 'a2')");
    }

    void ShowsMessages(string uri, params string[] messages)
    {
        // Navigating before rendering puts the query string in the URI when the page first loads.
        Services.GetRequiredService<NavigationManager>().NavigateTo(uri);
        var cut = Render<LogView>();
        // The last data cell of each row is taken as its message and compared in order.
        cut.WaitForAssertion(() => Assert.Equal(messages, cut.FindAll("tbody tr").Select(r => r.QuerySelectorAll(".rz-cell-data").Last().TextContent.Trim())));
    }

    [Fact]
    public void The_query_string_logID_filters_newest_first() => ShowsMessages("LogView?logID=A", "a2", "a1");

    [Fact]
    public void Without_logID_all_rows_show() => ShowsMessages("LogView", "a2", "b1", "a1");
}
