// Stand-in for the web services of the kiosk (content, media and data feeds, and the mail server in Mail.cs): HTTPS on 127.0.0.1 with a certificate made at start.
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.StaticFiles;
using Microsoft.Extensions.Logging;

// Usage: Server <content folder> [port] [smtp port]
string root = Path.GetFullPath(args.Length > 0 ? args[0] : "content");
int port = args.Length > 1 ? int.Parse(args[1]) : 5443;
if (!Directory.Exists(root))
{
    Console.Error.WriteLine("Content folder not found: " + root);
    return 1;
}

using var smtp = args.Length > 2 ? Mail.Listen(int.Parse(args[2])) : null;

var builder = WebApplication.CreateBuilder();
builder.Logging.SetMinimumLevel(LogLevel.Warning);
builder.WebHost.ConfigureKestrel(k => k.Listen(IPAddress.Loopback, port, o => o.UseHttps(MakeCertificate())));
var app = builder.Build();

app.Use(async (context, next) =>
{
    await next();
    Console.WriteLine($"{context.Request.Method} {context.Request.Path}{context.Request.QueryString} {context.Response.StatusCode}");
});

Weather.Map(app, root);
ORS.Map(app);
InstantSystem.Map(app, root);

var types = new FileExtensionContentTypeProvider();
app.MapMethods("/{**path}", new[] { "GET", "HEAD", "POST" }, context =>
{
    string file = Path.GetFullPath(Path.Combine(root, context.Request.Path.Value.TrimStart('/')));
    IResult result = !file.StartsWith(root + Path.DirectorySeparatorChar) || !File.Exists(file) ? Results.NotFound()
        : Path.GetFileName(file) == "dispos.json" ? Availability.Serve(file)
        : Results.File(file, types.TryGetContentType(file, out string type) ? type : "application/octet-stream", enableRangeProcessing: true);
    return result.ExecuteAsync(context);
});

Console.WriteLine($"Serving {root} on https://127.0.0.1:{port}/");
app.Run();
return 0;

static X509Certificate2 MakeCertificate()
{
    using RSA rsa = RSA.Create(2048);
    var request = new CertificateRequest("CN=localhost", rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
    var names = new SubjectAlternativeNameBuilder();
    names.AddDnsName("localhost");
    names.AddIpAddress(IPAddress.Loopback);
    request.CertificateExtensions.Add(names.Build());
    request.CertificateExtensions.Add(new X509EnhancedKeyUsageExtension(new OidCollection { new Oid("1.3.6.1.5.5.7.3.1") }, false));
    using X509Certificate2 cert = request.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddYears(1));
    // Re-imported from PFX so that Kestrel can use the private key on Linux.
    return X509CertificateLoader.LoadPkcs12(cert.Export(X509ContentType.Pfx), null);
}
