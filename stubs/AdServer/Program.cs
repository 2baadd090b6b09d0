// Stand-in for the game's ad server: serves the file at the request's path from www/ (the host
// name is not looked at), prints every request it gets, and answers 404 for anything else. Reach it
// through the standard http_proxy setting (http://127.0.0.1:8077).
using System;
using System.IO;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

WebApplicationBuilder builder = WebApplication.CreateSlimBuilder(args);
builder.Logging.SetMinimumLevel(LogLevel.Warning);
WebApplication app = builder.Build();
string root = Path.Combine(AppContext.BaseDirectory, "www");
app.Run(async context =>
{
	string path = Uri.UnescapeDataString(context.Request.Path.Value ?? "/");
	Console.WriteLine("[Ad server] GET " + context.Request.Host + path + context.Request.QueryString);
	string file = Path.GetFullPath(Path.Combine(root, path.TrimStart('/')));
	if(file.StartsWith(root + Path.DirectorySeparatorChar) && File.Exists(file)) await context.Response.SendFileAsync(file);
	else context.Response.StatusCode = 404;
});
app.Run("http://127.0.0.1:8077");
