/*
 * Merges the process command-line arguments with arguments added at runtime and checks for an
 * argument ignoring case and dashes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public static class CommandLineArgs
{
	private static List<string> _additionnalArgs = new List<string>();

	public static List<string> Args {
		get
		{
			return Environment.GetCommandLineArgs ().ToList ().Union(_additionnalArgs).ToList();
		}
		set
		{}
	}

	public static bool Contains( string arg)
	{
		// Dashes are stripped only from stored arguments, so "autostart" matches "--autostart" but
		// an argument containing a dash never matches.
		return Args.Any( x => x.ToLower().Replace("-",string.Empty) == arg.ToLower());
	}

	public static void Add (string arg)
	{
		_additionnalArgs.Add(arg);
	}
}
