/*
 * Checks that a non-page component built on ComponentBaseEx keeps running while rendered and gets
 * OnPageClose once the components are disposed.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;

namespace Leader.Tests;

public class AutoUpdateTests : PageTest
{
    /// <summary>
    /// A part of a page, as the grids are (IsPage false).
    /// </summary>
    class Part : ComponentBaseEx
    {
        public override bool IsPage { get; set; }
        /// <summary>
        /// Completes when OnPageClose is called; TrySetResult lets a second call pass without
        /// throwing.
        /// </summary>
        public readonly TaskCompletionSource closed = new();
        protected override void OnPageClose() => closed.TrySetResult();
    }

    [Fact]
    public async Task The_loop_of_a_part_runs_until_the_part_is_removed()
    {
        Services.GetRequiredService<IHttpContextAccessor>().HttpContext = new DefaultHttpContext();
        var closed = Render<Part>().Instance.closed.Task;
        // After 300 ms the part must still be open.
        await Task.Delay(300);
        Assert.False(closed.IsCompleted);

        await DisposeComponentsAsync();
        // Throws a TimeoutException, failing the test, if the close does not come within five
        // seconds.
        await closed.WaitAsync(TimeSpan.FromSeconds(5));
    }
}
