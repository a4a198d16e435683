/*
 * Reads a JSON reply of the form {"error":{"code":...,"message":...}} into a code and a message.
 * Any exception, such as invalid JSON, a null parse result or a missing code, gives code -1 with
 * the raw text as the message. A reply without an error object gives 8002 with an empty message.
 */
using UnityEngine;
using Newtonsoft.Json;
using System.Collections;
using System;

namespace PELTARO
{
	/// <summary>
	/// Sign in error.
	/// </summary>
	public class ClientAPIError
	{
		public int code;
		public string message;
		
		/// <summary>
		/// Parse the specified jstr.
		/// </summary>
		/// <param name="jstr">Jstr.</param>
		public static ClientAPIError parse(string jstr)
		{
			try {
				Hashtable respHt = JsonConvert.DeserializeObject<Hashtable>(jstr);
				if (respHt.ContainsKey("error"))
				{
					// errorパース
					string errpt = respHt["error"].ToString();
					Hashtable ht = JsonConvert.DeserializeObject< Hashtable >(errpt);
					if (ht != null)
					{
						return new ClientAPIError()
						{
							code = int.Parse(ht["code"].ToString()),
							message = ht["message"] as string
						};

					}
				}
			} catch(Exception e) {
				return new ClientAPIError()
				{
					code = -1,
					message = jstr
				};
			}
			return new ClientAPIError()
			{
				code = 8002,
				message = string.Empty
			};
		}
	}
}
