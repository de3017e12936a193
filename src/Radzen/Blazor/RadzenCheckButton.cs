using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Radzen;
using Radzen.Blazor;

namespace Radzen.Blazor
{

    /// <summary>
    /// RadzenCheckButton component.
    /// </summary>
    /// <example>
    /// <code>
    /// &lt;RadzenCheckButton Text="Text" Value="1" /&gt;
    /// </code>
    /// </example>
    public class RadzenCheckButton : RadzenButton
    {
        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>The value.</value>
        [Parameter]
        public int Value { get; set; }

        /// <summary>
        /// Called when [parameters set].
        /// </summary>
        protected override void OnParametersSet()
        {
            // Only 1 shows the checked icon; 0, negatives and any other number show the empty box.
            // Variant and ButtonStyle are forced on every parameter set.
            Icon = Value==1? "check_box" : "check_box_outline_blank";
            Variant = Variant.Text;
            ButtonStyle = ButtonStyle.Light;
            base.OnParametersSet();
        }
    }
}
