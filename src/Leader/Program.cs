/*
 * Builds and runs the web app with interactive server Razor components and Radzen, one
 * RobotResources shared by all requests and an IViewLang per scope; the root path redirects to
 * /AppSettings.
 */
using Leader;
using Leader.Services;
using Radzen;

var builder = WebApplication.CreateBuilder(args);
builder.WebHost.UseStaticWebAssets();

builder.Services.AddRazorComponents().AddInteractiveServerComponents();
builder.Services.AddRadzenComponents();
builder.Services.AddHttpContextAccessor();
builder.Services.AddSingleton<RobotResources>();
builder.Services.AddScoped<IViewLang, ViewLang>();

var app = builder.Build();

app.UseAntiforgery();
app.MapStaticAssets();
app.MapGet("/", () => Results.Redirect("/AppSettings"));
app.MapRazorComponents<App>().AddInteractiveServerRenderMode();

app.Run();
