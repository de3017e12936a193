/*
 * logID keeps any non-blank value it already has; only a blank one is filled from the logID
 * query-string entry before base initialization runs.
 */
using Dapper;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Leader;
using Microsoft.AspNetCore.Components;

using Radzen;

namespace Leader.Razor;

public partial class LogView
{
    [Microsoft.AspNetCore.Components.Inject]
    NavigationManager NavigationManager { get; set; } = default!;

    protected override Task OnInitializedAsync()
    {
        if (string.IsNullOrWhiteSpace(logID))
        {
            NavigationManager.TryGetQueryString<string>("logID", out var _logID);
            logID = _logID;
        }

        return base.OnInitializedAsync();
    }
}
