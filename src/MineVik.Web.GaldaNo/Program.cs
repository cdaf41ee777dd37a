/*
 * Starts the server-side Blazor app. It sets the culture, registers services through
 * AddGaldaNoServices and uses the error page outside development, then maps static files, the
 * Blazor hub and the _Host page for all other routes.
 */
using System.Globalization;
using MineVik.Web.GaldaNo;

// The program's amounts are US dollars, whatever the machine's locale.
CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = new CultureInfo("en-US");

var builder = WebApplication.CreateBuilder(args);
builder.WebHost.UseStaticWebAssets();

builder.Services.AddRazorPages();
builder.Services.AddServerSideBlazor();
builder.Services.AddGaldaNoServices(builder.Configuration);

var app = builder.Build();

if (!app.Environment.IsDevelopment())
{
    app.UseExceptionHandler("/Error");
}

app.MapStaticAssets();
app.UseRouting();
app.MapBlazorHub();
app.MapFallbackToPage("/_Host");

app.Run();
