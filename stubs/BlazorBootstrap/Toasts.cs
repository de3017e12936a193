// Stand-in for the Blazor.Bootstrap package's toasts, which the registry does not serve:
// only the members this app calls. Toasts shows each message at the bottom right of the page;
// with AutoHide a message goes after a few seconds.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace BlazorBootstrap;

public enum ToastType { Danger }

public enum ToastsPlacement { BottomRight }

public class ToastMessage
{
    public ToastType Type { get; set; }
    public string Title { get; set; }
    public string Message { get; set; }
}

public class Toasts : ComponentBase
{
    [Parameter] public List<ToastMessage> Messages { get; set; }
    [Parameter] public ToastsPlacement Placement { get; set; }
    [Parameter] public bool AutoHide { get; set; }

    private readonly HashSet<ToastMessage> hiding = new();

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "style", "position: fixed; right: 1rem; bottom: 1rem; z-index: 2000");
        foreach (var message in Messages ?? new())
        {
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "toast rz-background-color-danger-lighter rz-p-2 rz-mt-1");
            builder.OpenElement(4, "strong");
            builder.AddContent(5, message.Title);
            builder.CloseElement();
            builder.OpenElement(6, "div");
            builder.AddContent(7, message.Message);
            builder.CloseElement();
            builder.CloseElement();
            if (AutoHide && hiding.Add(message))
                _ = Hide(message);
        }
        builder.CloseElement();
    }

    private async Task Hide(ToastMessage message)
    {
        await Task.Delay(5000);
        await InvokeAsync(() =>
        {
            Messages.Remove(message);
            hiding.Remove(message);
            StateHasChanged();
        });
    }
}
