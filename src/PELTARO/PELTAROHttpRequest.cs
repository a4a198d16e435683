using System;
using System.Collections.Generic;
using System.Text;

namespace PELTARO
{
	/// <summary>
	/// The services' HTTP requests, sent through the HTTP library.
	/// </summary>
	public static class PELTAROHttpRequest
	{
		/// <summary>
		/// Sends the request; the callback runs on the main thread with the response, or with a
		/// null response and the reason when it failed or timed out.
		/// </summary>
		public static HTTP.Request MakePELTARORequest(string requestId, string method, string url, string body,
			Dictionary<string, string> headers, float timeout, Action<string, HTTP.Response> callback)
		{
			HTTP.Request request = new HTTP.Request(method, url, Encoding.UTF8.GetBytes(body ?? string.Empty));
			request.timeout = timeout;
			if (headers != null)
			{
				foreach (KeyValuePair<string, string> header in headers)
				{
					request.SetHeader(header.Key, header.Value);
				}
			}
			request.Send(req =>
			{
				if (req.response == null)
				{
					callback(requestId + " failed: " + (req.exception == null ? "no response" : req.exception.Message), null);
				}
				else
				{
					callback(requestId, req.response);
				}
			});
			return request;
		}
	}
}
