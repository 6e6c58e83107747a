/*
 * Exposes a SetDirty hook taking an Fsm that does nothing.
 */
using UnityEngine;

namespace HutongGames.PlayMaker
{
	public class UpdateHelper
	{
		private static bool editorPrefLoaded;

		public static void SetDirty(Fsm fsm)
		{

		}
	}
}
