/*
 * On initialization, reads the A and B query-string values into fields of the same names, after
 * the base initialization has run.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using AppSetting;

using Radzen;
using Radzen.Blazor;
namespace Leader.Razor;

public partial class AppSettingsEdit
{
    private Dictionary<string, AppSettingGroup> groups = new();
    string A, B;
    DeletePopup delete_popup;

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        NavigationManager.TryGetQueryString<string>("A", out A);
        NavigationManager.TryGetQueryString<string>("B", out B);
    }
}
