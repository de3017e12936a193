/*
 * Checks two Radzen buttons on their own, with loose JS interop so script calls get default
 * answers: the switch button reporting and showing its toggled state, and the check button's icon
 * for its value.
 */
using Bunit;
using Radzen;
using Radzen.Blazor;

namespace Leader.Tests;

public class ButtonTests : BunitContext
{
    public ButtonTests()
    {
        JSInterop.Mode = JSRuntimeMode.Loose;
        Services.AddRadzenComponents();
    }

    [Fact]
    public void Switch_button_flips_its_value_and_variant()
    {
        var reported = new List<bool>();
        var cut = Render<RadzenSwitchButton>(p => p
            .Add(b => b.TrueValue, Variant.Filled)
            .Add(b => b.ValueChanged, v => reported.Add(v)));
        // Value starts false, so the switch shows the outlined variant rather than TrueValue's
        // Filled.
        Assert.Contains("rz-variant-outlined", cut.Markup);

        cut.Find("button").Click();
        Assert.Equal(new[] { true }, reported);
        // The click only reports the new value; the markup changes once the parent passes Value
        // back, as two-way binding would.
        cut.Render(p => p.Add(b => b.Value, true));
        Assert.Contains("rz-variant-filled", cut.Markup);

        // From true the next click reports false.
        cut.Find("button").Click();
        Assert.Equal(new[] { true, false }, reported);
    }

    [Fact]
    public void Check_button_is_checked_only_for_one()
    {
        // "check_box<" includes the closing tag bracket, so it matches the checked icon only and
        // not check_box_outline_blank; value 1 is checked, 2 is not.
        Assert.Contains("check_box<", Render<RadzenCheckButton>(p => p.Add(b => b.Value, 1)).Markup);
        Assert.Contains("check_box_outline_blank", Render<RadzenCheckButton>(p => p.Add(b => b.Value, 2)).Markup);
    }
}
