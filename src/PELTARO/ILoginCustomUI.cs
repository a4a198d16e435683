using System;
using System.Collections.Generic;

namespace PELTARO
{
	/// <summary>
	/// A game's own sign-in screen for an SDK (set as the CUSTOM_UI option): the SDK answers its
	/// events and opens it.
	/// </summary>
	public interface ILoginCustomUI
	{
		event Action Close;
		event Action<Action<List<string>>> GetCountryCode;
		event Action<string, string, Action<int>> RequestToken;
		event Action<string, string, string> Verify;

		void Open();
	}
}
