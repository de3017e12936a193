/*
 * A lazily rendered Radzen popup shared by delete buttons: it remembers which button opened it,
 * and Confirm runs that button's callback before closing.
 */
using System.Threading.Tasks;
using Radzen;
using Radzen.Blazor;
using Radzen.Blazor.Rendering;
using Microsoft.AspNetCore.Components;

namespace Leader.Razor;

public class DeletePopup : RadzenPopup
{
    internal DeleteButton Current { get; set; }

    protected override void OnParametersSet()
    {
        Lazy = true;
        Style = "position: absolute";
        base.OnParametersSet();
    }

    public Task ToggleAsync(ElementReference target, bool disableSmartPosition = false)
    {
        return base.ToggleAsync(target, disableSmartPosition, false);
    }

    public Task CloseAsync()
    {
        Current = null;
        return base.CloseAsync();
    }

    public Task Confirm()
    {
        // With no recorded button, for instance after a close, confirming just closes the popup.
        Current?._Confirm();

        return CloseAsync();
    }
}
