/*
 * An internal holder for a static initialized flag and an Initialize entry point.
 */
using System.Reflection;

internal class Module
{
	private static bool initialized;

	internal static void Initialize()
	{
	}
}
