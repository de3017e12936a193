/*
 * On initialization, reads the A, B, C and D query-string values into fields of the same names
 * once the base initialization completes; Search performs no work.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Radzen.Blazor;

namespace Leader.Razor;

public partial class LangEdit
{
    [Microsoft.AspNetCore.Components.Inject]
    NavigationManager NavigationManager { get; set; } = default!;
    string A, B, C, D;

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        NavigationManager.TryGetQueryString<string>("A", out A);
        NavigationManager.TryGetQueryString<string>("B", out B);
        NavigationManager.TryGetQueryString<string>("C", out C);
        NavigationManager.TryGetQueryString<string>("D", out D);
    }
    public async Task Search()
    {
    }
}
