using System.IO;
using UnityEngine;

/// <summary>
/// Tells whether the game runs under GP: a gp.lock file lies beside the data folder.
/// </summary>
public class GPIsOn
{
	public static bool IsOn()
	{
		return File.Exists(Application.dataPath + "/../gp.lock");
	}
}
