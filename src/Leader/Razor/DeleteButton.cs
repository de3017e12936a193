/*
 * A Radzen delete button whose clicks open a shared DeletePopup beside it; confirming that popup
 * then runs this button's Confirm callback.
 */
using System.Threading.Tasks;
using Radzen;
using Radzen.Blazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;

namespace Leader.Razor;

public class DeleteButton : RadzenButton
{
    protected override void OnParametersSet()
    {
        Icon = "delete";
        Variant = Variant.Text;

        base.OnParametersSet();
    }

    [Parameter]
    public DeletePopup Popup { get; set; }

    [Parameter]
    public EventCallback Confirm { get; set; }

    internal Task _Confirm()
    {
        return Confirm.InvokeAsync();
    }

    public override Task OnClick(MouseEventArgs args)
    {
        // Popup must be non-null; the popup keeps only the last button registered here.
        Popup.Current = this;
        Popup.ToggleAsync(Element);
        return base.OnClick(args);
    }
}
