/*
 * Checks ComponentBaseEx.Sql_Load, which appends an ORDER BY from a grid's LoadDataArgs to a query
 * and, when limit is set, a LIMIT and OFFSET.
 */
using System.Text;
using Radzen;

namespace Leader.Tests;

public class SqlLoadTests
{
    static string Load(LoadDataArgs e, bool limit = true)
    {
        var sql = new StringBuilder("SELECT * FROM T");
        ComponentBaseEx.Sql_Load(e, sql, "Key1", limit);
        // Trim drops whitespace around the appended clauses before comparing.
        return sql.ToString().Trim();
    }

    [Fact]
    public void Sorts_become_order_by_and_unsafe_names_are_skipped()
    {
        var e = new LoadDataArgs
        {
            Sorts = new[]
            {
                new SortDescriptor { Property = "Name", SortOrder = SortOrder.Ascending },
                new SortDescriptor { Property = "a;DROP TABLE T", SortOrder = SortOrder.Descending },
                new SortDescriptor { Property = "t.Path", SortOrder = SortOrder.Descending },
            },
            Top = 50,
            Skip = 100,
        };
        // The name with a semicolon and spaces is dropped while the dotted name stays; Top 50 and
        // Skip 100 give LIMIT 50 OFFSET 100.
        Assert.Equal("SELECT * FROM T ORDER BY Name ASC, t.Path DESC LIMIT 50 OFFSET 100;", Load(e));
    }

    [Fact]
    public void Without_sorts_the_default_field_orders()
    {
        // With no sorts the default field orders as Key1 DESC, and an unset Skip gives OFFSET 0;
        // the double space is part of the expected text.
        Assert.Equal("SELECT * FROM T ORDER BY Key1 DESC  LIMIT 10 OFFSET 0;", Load(new LoadDataArgs { Top = 10 }));
        var unsafeOnly = new LoadDataArgs { Sorts = new[] { new SortDescriptor { Property = "x y" } } };
        // When every sort name is rejected the default order is used, and with limit false no
        // LIMIT or semicolon is added.
        Assert.Equal("SELECT * FROM T ORDER BY Key1 DESC", Load(unsafeOnly, false));
    }
}
