/*
 * Closes the game through Unity's Application.Quit, using the shared singleton instance.
 */
using UnityEngine;

namespace PELTARO
{
	public class QuitingGame : SingletonMonoBehaviourClass<QuitingGame>
	{
		public void Quit()
		{
			Application.Quit();
		}
	}
}
