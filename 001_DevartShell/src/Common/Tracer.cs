/*
 * Sends a message to the trace listeners under the "Info" category.
 */
using System.Diagnostics;

namespace Devart.Shell.Common;

public static class Tracer
{
	public static void WriteInfoLine(string message)
	{
		Trace.WriteLine(message, "Info");
	}
}
