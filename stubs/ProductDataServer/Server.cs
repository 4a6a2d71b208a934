// Stand-in for the cloud product data service (its product API): answers each request with the file at the request's path under a folder.
using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;

namespace ProductDataServer;

/// <summary>
/// An HttpListener on the configured address (loopback): GET or POST of api/connect/attachment/{ref}/{platform},
/// api/products, … returns the file of that relative path under the folder, or 404.
/// </summary>
public class Server : IDisposable
{
	private readonly HttpListener listener = new HttpListener();

	private readonly string folder;

	public Server(string prefix, string folder)
	{
		this.folder = folder;
		listener.Prefixes.Add(prefix.EndsWith("/") ? prefix : prefix + "/");
	}

	public void Start()
	{
		listener.Start();
		Task.Run(Serve);
	}

	private async Task Serve()
	{
		while (listener.IsListening)
		{
			HttpListenerContext context;
			try
			{
				context = await listener.GetContextAsync();
			}
			catch (Exception) when (!listener.IsListening)
			{
				return;
			}
			string path = Path.Combine(folder, Uri.UnescapeDataString(context.Request.Url.AbsolutePath).TrimStart('/'));
			if (File.Exists(path))
			{
				byte[] bytes = File.ReadAllBytes(path);
				context.Response.ContentLength64 = bytes.Length;
				context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			}
			else
			{
				context.Response.StatusCode = (int)HttpStatusCode.NotFound;
			}
			context.Response.Close();
		}
	}

	public void Dispose()
	{
		listener.Close();
	}
}
