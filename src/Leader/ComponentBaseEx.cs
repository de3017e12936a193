/*
 * Base for Blazor components that, after the first render, runs a background loop which polls
 * CheckUpdate and OnTick and re-renders, until the component is disposed, a page navigates away or
 * HttpContext is gone, then calls OnPageClose. It also offers browser interop helpers for element
 * size, time zone and the watchdog, builds ORDER BY and LIMIT clauses from Radzen LoadDataArgs,
 * formats times, and collects toast messages. The generic subclass ties this to a RadzenDataGrid,
 * with paging settings, a loading flag and an abstract loader.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using System.Collections;
using Microsoft.AspNetCore.Http;

using BlazorBootstrap;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Radzen;
using Radzen.Blazor;


namespace Leader
{
    public class ComponentBaseEx : ComponentBase, IDisposable
    {
        [Inject]
        public NavigationManager NavigationManager { get; set; }
        [Inject]
        public IServiceProvider Service { get; set; }
        [Inject]
        IHttpContextAccessor httpContext { get; set; }
        public HttpContext HttpContext
        {
            get
            {
                return this.httpContext.HttpContext;
            }
        }
        /// <summary>
        /// Read once when AutoUpdate starts, so a later change does not alter the loop's pacing.
        /// </summary>
        public virtual double FPS { get; set; } = 0;

        private string url;
        private Task task = null;
        protected override void OnAfterRender(bool firstRender)
        {
            base.OnAfterRender(firstRender);

            // The loop starts once per instance, and url is captured here so a later navigation
            // can be detected. The lock holds AutoUpdate back until task is set.
            if (firstRender)
            {
                this.url = NavigationManager.Uri;
                lock (tasks)
                    this.task = Task.Run(AutoUpdate);
            }
        }

        /// <summary>
        /// Only raises a flag; the loop sees it on its next pass, so OnPageClose runs after
        /// Dispose, possibly one delay later.
        /// </summary>
        private bool disposed;
        public void Dispose()
        {
            disposed = true;
        }

        /// <summary>
        /// Static, so it is shared by every instance; each access takes a lock on the list itself.
        /// </summary>
        private static List<Task> tasks = new List<Task>();

        private TimeCounter Watchdog_Timer = new TimeCounter(false);

        /// <summary>
        /// Passed by ref to CheckUpdate on each pass, so an override can keep a version number
        /// across ticks.
        /// </summary>
        private int _version = 0;

        async Task AutoUpdate()
        {
            try
            {
                lock (tasks)
                {
                    tasks.Add(this.task);
                }

                double fps_delay;
                if (this.FPS > 0)
                {
                    // For example, FPS 2 gives 500 ms, so each pass re-renders, waits 500 ms and
                    // then 1 ms more.
                    fps_delay = 1000 / this.FPS;
                }
                else
                {
                    fps_delay = 0;
                }

                while (true)
                {
                    // The loop ends when the component is disposed, when a page has navigated away or
                    // when there is no HttpContext. In each case the finally block runs OnPageClose.
                    if (disposed || IsPage && NavigationManager.Uri != url)
                        break;

                    if (HttpContext == null)
                        break;

                    try
                    {
                        // Exceptions from CheckUpdate, UpdateAsync and OnTick are swallowed so one
                        // failing pass does not end the loop.
                        if (CheckUpdate(ref _version))
                        {
                            await UpdateAsync();
                        }
                    }
                    catch { }

                    try
                    {
                        await this.OnTick();
                    }
                    catch { }

                    if (fps_delay > 0)
                    {
                        await this.UpdateAsync();
                        await Task.Delay((int)fps_delay);
                    }

                    // Runs on every pass, so with FPS at 0 the loop still yields about once per
                    // millisecond.
                    await Task.Delay(1);
                }
            }
            finally
            {
                lock (tasks)
                {
                    tasks.Remove(task);
                }
                this.OnPageClose();
            }
        }

        protected async Task ClearWatchdog()
        {
            // The browser's clearWatchdog is called only when Watchdog_Timer.IsTimeout(5000, true)
            // reports true; interop errors are ignored.
            if (Watchdog_Timer.IsTimeout(5000, true))
            {
                try
                {
                    await js.InvokeVoidAsync("clearWatchdog");
                }
                catch { }
            }
        }

        [Inject]
        public IJSRuntime js { get; set; }

        [Microsoft.AspNetCore.Components.CascadingParameter]
        public LayoutComponentBase Layout { get; set; }

        public async Task<decimal> GetWidth(string id)
        {
            try
            {
                return (await js.InvokeAsync<decimal>("getWidth", id));
            }
            catch { }

            // A failed interop call also yields 0, so 0 can mean either a zero size or a failure.
            return 0;
        }

        public async Task<decimal> GetHeight(string id)
        {
            try
            {
                return (await js.InvokeAsync<decimal>("getHeight", id));
            }
            catch { }

            return 0;
        }

        protected virtual void OnPageClose()
        { }

        protected virtual Task OnTick()
        {
            return Task.CompletedTask;
        }

        public static void Sql_Load(LoadDataArgs e, StringBuilder sql, string defaultField, bool limit = true, SortOrder defaultField_order = SortOrder.Descending)
        {
            var n = 0;
            if (e.Sorts != null)
            {
                foreach (var d in e.Sorts)
                {
                    // Only non-empty names made of letters, digits, underscores and dots are
                    // appended; any other sort is skipped and does not count toward n.
                    if (!IsSafeIdentifier(d.Property))
                        continue;

                    // For example, sorts Name ascending then Id descending give " ORDER BY Name
                    // ASC, Id DESC".
                    sql.Append(n == 0 ? " ORDER BY " : ", ").Append(d.Property);
                    sql.Append(d.SortOrder == SortOrder.Ascending ? " ASC" : " DESC");
                    n++;
                }
            }

            //如果没有指定排序,则指定默认排序
            if (n == 0)
            {
                if (!String.IsNullOrEmpty(defaultField))
                {
                    sql.Append(" ORDER BY ");
                    sql.Append(defaultField);
                    if (defaultField_order == SortOrder.Ascending)
                        sql.Append(" ASC ");
                    else
                        sql.Append(" DESC ");
                }
            }

            if (limit)
                sql.AppendLine($" LIMIT {e.Top} OFFSET {e.Skip ?? 0};");
        }

        private static bool IsSafeIdentifier(string name)
        {
            return !string.IsNullOrEmpty(name) && name.All(c => char.IsLetterOrDigit(c) || c == '_' || c == '.');
        }

        public string FormatTime(DateTime? t, string format = "yyyy-MM-dd HH:mm:ss")
        {
            // A null time gives null rather than an empty string.
            if (t == null) return null;
            return t.Value.ToString(format);
        }


        /*
         * [
            "Europe/London",
            "GMT Standard Time"
          ],
         **/
        public async Task<TimeZoneInfo> GetTimeZone(bool force = false)
        {
            try
            {
                // Clearing the cache makes the browser be asked again.
                if (force)
                    timeZone = null;

                if (timeZone != null)
                    return timeZone;

                var ianaTimeZone = await js.InvokeAsync<string>("getTimeZone");
                if (TimeZoneInfo.TryConvertIanaIdToWindowsId(ianaTimeZone, out var windowsTimeZoneStr) && TimeZoneInfo.TryFindSystemTimeZoneById(windowsTimeZoneStr, out var zone))
                {
                    // Only a successful lookup is cached; on failure Local is returned uncached,
                    // so the next call tries the browser again.
                    return timeZone = zone;
                }
            }
            catch { }

            return TimeZoneInfo.Local;
        }



        public TimeZoneInfo timeZone = null;
        public string FormatTime(DateTime t)
        {
            // Uses the zone cached by GetTimeZone, or the server's local zone if none was found.
            return TimeZoneInfo.ConvertTime(t, timeZone ?? TimeZoneInfo.Local).ToString("yyyy-MM-dd HH:mm:ss");
        }

        public virtual bool IsPage { get; set; } = true;

        public virtual void Update()
        {
            try
            {
                // Not awaited, so the catch only sees exceptions thrown before the returned task
                // starts.
                this.InvokeAsync(StateHasChanged);

            }
            catch
            {
            }
        }

        public virtual async Task UpdateAsync()
        {
            try
            {
                await this.InvokeAsync(StateHasChanged);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Default never asks for a re-render; an override returns true to make AutoUpdate call
        /// UpdateAsync.
        /// </summary>
        protected virtual bool CheckUpdate(ref int version)
        {
            return false;
        }

        public List<ToastMessage> messages = new List<ToastMessage>();
        public virtual void msg_err(Exception ex)
        {
            // The exception message is used as both the title and the body of the toast.
            messages.Add(new ToastMessage { Type = ToastType.Danger, Title = ex.Message, Message = ex.Message, });
        }
    }

    public abstract class ComponentBaseEx<T> : ComponentBaseEx
    {
        /// <summary>
        /// Defaults to 2, so AutoUpdate re-renders roughly every 500 ms.
        /// </summary>
        public override double FPS { get; set; } = 2;

        protected RadzenDataGrid<T> dataGrid;

        protected virtual int pageSize { get; set; } = 50;
        protected virtual IEnumerable<int> pageSizeOptions { get; set; } = new int[] { 10, 25, 50, 100, 250, 500 };

        protected virtual int rowsCount{get;set;}

        protected bool isRefreshData;
        protected bool isLoading;

        public Task RefreshDataAsync()
        {
            return this.RefreshDataAsync(true);
        }

        /// <summary>
        /// With reload false, isRefreshData makes OnLoadData skip _OnLoadData, so the grid redraws
        /// with its current data; dataGrid must already be bound.
        /// </summary>
        public Task RefreshDataAsync(bool reload)
        {
            isRefreshData = !reload;
            return dataGrid.RefreshDataAsync();
        }

        protected async Task OnLoadData(LoadDataArgs e)
        {
            try
            {
                if (isRefreshData)
                    return;

                isLoading = true;
                // Re-renders before loading so isLoading is visible while _OnLoadData runs.
                await this.UpdateAsync();

                await this._OnLoadData(e);

            }
            catch (Exception ex)
            {
                // Exceptions from the loader become toast messages instead of reaching the grid.
                msg_err(ex);
            }
            finally { isLoading = isRefreshData = false; }
        }

        protected abstract Task _OnLoadData(LoadDataArgs e);

    }
}
