using System.Globalization;
using Dapper;

namespace Leader.Services;

/// <summary>
/// The texts of a view: Path names the view, this[name] gives the text of name in the current UI culture.
/// </summary>
public interface IViewLang
{
    string Path { get; set; }

    string this[string name] { get; }
}

public static class ViewLangExtensions
{
    public class LangRow
    {
        public string Path { get; set; }
        public string Name { get; set; }
        public int LCID { get; set; }
        public string Text { get; set; }
    }
}

public class ViewLang : IViewLang
{
    private readonly RobotResources res;

    public ViewLang(RobotResources res)
    {
        this.res = res;
    }

    public string Path { get; set; }

    /// <summary>
    /// The text of (Path, name) in the current UI culture from either store, else its LCID 0 text, else name.
    /// </summary>
    public string this[string name]
    {
        get
        {
            using var data = ConfigDb.Instance.OpenConfigDb;
            using var resdb = res.OpenResourceDB();
            foreach (var lcid in new[] { CultureInfo.CurrentUICulture.LCID, 0 })
            {
                foreach (var db in new[] { data, resdb })
                {
                    var text = db.QueryFirstOrDefault<string>("SELECT Text FROM Lang WHERE Path = @Path AND Name = @name AND LCID = @lcid",
                        new { Path, name, lcid });
                    if (text != null)
                        return text;
                }
            }
            return name;
        }
    }
}
