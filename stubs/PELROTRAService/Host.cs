// Hosts the .asmx stand-ins of stubs/PELROTRAService (port) and stubs/SMS (port+1) with Mono's ASP.NET over HttpListener.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Web;
using System.Web.Hosting;

public class Host : MarshalByRefObject
{
    public static string Data => Environment.GetEnvironmentVariable("STUB_DATA") ?? HttpRuntime.AppDomainAppPath;

    static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
        string dir = Path.GetDirectoryName(Path.GetDirectoryName(Path.GetFullPath(typeof(Host).Assembly.Location)));
        Serve(dir, port, "PELROTRAService.asmx");
        Serve(Path.Combine(dir, "../SMS"), port + 1, "Sms_services.asmx");
        Thread.Sleep(Timeout.Infinite);
    }

    static void Serve(string dir, int port, string page)
    {
        dir = Path.GetFullPath(dir);
        ((Host)ApplicationHost.CreateApplicationHost(typeof(Host), "/", dir)).Start(port);
        Console.WriteLine($"Serving {dir} at http://localhost:{port}/{page}");
    }

    public override object InitializeLifetimeService() => null;

    public void Start(int port)
    {
        var l = new HttpListener();
        l.Prefixes.Add($"http://127.0.0.1:{port}/");
        l.Prefixes.Add($"http://localhost:{port}/");
        l.Start();
        new Thread(() => { while (true) HttpRuntime.ProcessRequest(new Request(l.GetContext())); }).Start();
    }
}

/// <summary>
/// SimpleWorkerRequest alone reports every request as a GET on port 80 with no headers or body, and
/// sends output to the TextWriter passed in, which is null here. These overrides take the verb,
/// port, headers and body from the HttpListener context and buffer the whole response until
/// EndOfRequest.
/// </summary>
class Request : SimpleWorkerRequest
{
    HttpListenerContext c;
    MemoryStream body = new MemoryStream(), output = new MemoryStream();

    public Request(HttpListenerContext c) : base(c.Request.Url.AbsolutePath.Substring(1), c.Request.Url.Query.TrimStart('?'), null)
    {
        this.c = c;
        c.Request.InputStream.CopyTo(body);
    }

    public override string GetHttpVerbName() => c.Request.HttpMethod;
    public override int GetLocalPort() => c.Request.LocalEndPoint.Port;
    public override string GetKnownRequestHeader(int i) => c.Request.Headers[GetKnownRequestHeaderName(i)];
    public override string[][] GetUnknownRequestHeaders() => c.Request.Headers.AllKeys.Where(k => GetKnownRequestHeaderIndex(k) < 0).Select(k => new[] { k, c.Request.Headers[k] }).ToArray();
    public override byte[] GetPreloadedEntityBody() => body.ToArray();
    public override bool IsEntireEntityBodyIsPreloaded() => true;
    public override void SendStatus(int code, string text) { c.Response.StatusCode = code; c.Response.StatusDescription = text; }
    public override void SendKnownResponseHeader(int i, string v) => SendUnknownResponseHeader(GetKnownResponseHeaderName(i), v);
    public override void SendUnknownResponseHeader(string n, string v) { if (n != "Content-Length" && n != "Transfer-Encoding") c.Response.AddHeader(n, v); }
    public override void SendResponseFromMemory(byte[] data, int length) => output.Write(data, 0, length);

    public override void EndOfRequest()
    {
        c.Response.ContentLength64 = output.Length;
        output.WriteTo(c.Response.OutputStream);
        c.Response.Close();
    }
}
