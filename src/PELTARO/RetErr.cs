using System.Collections.Generic;

namespace PELTARO
{
	/// <summary>
	/// An error code and its message; with two codes, the client's code and the server's under it.
	/// </summary>
	public class RetErr
	{
		public int Code { get; private set; }

		public string Msg { get; private set; }

		public RetErr(int code)
		{
			Code = code;
			Msg = RetCodeMap.Parse(code);
		}

		public RetErr(int code, int serverCode)
		{
			Code = code;
			Msg = RetCodeMap.Parse(code) + " (" + serverCode + ": " + RetCodeMap.Parse(serverCode) + ")";
		}
	}

	/// <summary>
	/// The codes of the sign-in client (8xxx) and of the account server (1xxx).
	/// </summary>
	public static class RetCodeMap
	{
		public const int UNKNOWN = 8000;

		private static readonly Dictionary<int, string> Messages = new Dictionary<int, string>
		{
			{ 8000, "unknown error" },
			{ 8001, "SDK not active" },
			{ 8002, "no error in the answer" },
			{ 8003, "no answer from the server" },
			{ 8005, "bad error in the answer" },
			{ 8100, "no tokens" },
			{ 8101, "bad token" },
			{ 8401, "SDK login failed" },
			{ 8403, "not signed in" },
			{ 8410, "sign in before binding" },
			{ 8411, "bad binding record" },
			{ 8502, "bad account data" },
			{ 8600, "transfer token not made" },
			{ 8700, "already bound to this account" },
			{ 8800, "transfer failed" },
			{ 8900, "link code not made" },
			{ 1001, "bad request" },
			{ 1002, "session not valid" },
			{ 1003, "auth not valid" },
			{ 1004, "link code not valid" },
			{ 1005, "transfer token not valid" },
			{ 1011, "bound to another account" },
			{ 1012, "bound to this account" },
			{ 1013, "not bound" },
		};

		/// <summary>
		/// The message of a code.
		/// </summary>
		public static string Parse(int code)
		{
			string msg;
			return Messages.TryGetValue(code, out msg) ? msg : Messages[UNKNOWN] + " " + code;
		}

		/// <summary>
		/// The code itself when it is known, else the unknown error.
		/// </summary>
		public static int GetParsed(int code)
		{
			return Messages.ContainsKey(code) ? code : UNKNOWN;
		}
	}
}
