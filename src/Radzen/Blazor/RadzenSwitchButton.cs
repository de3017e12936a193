using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Radzen;
using Radzen.Blazor;
using System.Threading.Tasks;


namespace Radzen.Blazor
{

    /// <summary>
    /// RadzenSwitchButton component.
    /// </summary>
    /// <example>
    /// <code>
    /// &lt;RadzenSwitchButton Text="Text" Click="@(args => Console.WriteLine(args))" /&gt;
    /// </code>
    /// </example>
    public class RadzenSwitchButton : RadzenButton
    {
        /// <summary>
        /// Gets or sets the true value.
        /// </summary>
        /// <value>The true value.</value>
        [Parameter]
        public Variant TrueValue { get; set; }

        /// <summary>
        /// Gets or sets the false value.
        /// </summary>
        /// <value>The false value.</value>
        [Parameter]
        public Variant FalseValue { get; set; } = Variant.Outlined;

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>The value.</value>
        [Parameter]
        public bool Value { get; set; }

        /// <summary>
        /// Gets or sets the value changed.
        /// </summary>
        /// <value>The value changed.</value>
        [Parameter]
        public EventCallback<bool> ValueChanged { get; set; }

        /// <summary>
        /// Handles the <see cref="E:Click" /> event.
        /// </summary>
        /// <param name="args">The <see cref="MouseEventArgs" /> instance containing the event data.</param>
        public override async Task OnClick(MouseEventArgs args)
        {
            // Value flips before ValueChanged fires, so the callback receives the new state: false
            // becomes true and true is passed out.
            Value = !Value;

            await ValueChanged.InvokeAsync(Value);

            await base.OnClick(args);
        }

        /// <summary>
        /// Called when [parameters set].
        /// </summary>
        protected override void OnParametersSet()
        {
            // Variant follows Value on every parameter set, so a bound Value from the parent
            // restyles the button. With no parameters given, false shows Outlined.
            Variant = Value ? TrueValue : FalseValue;

            base.OnParametersSet();
        }
    }
}
