using System;
using System.Runtime.InteropServices;
using Devart.DbForge.Trial;
using Devart.Shell;

namespace Devart.DbForge.MySql.Studio
{
	/// <summary>
	/// Provider registration attributes are applied to this class
	/// </summary>
	[Module("B593D99D-094E-4BFE-BE32-A52744872D82", true, Feature = "Provider")]
	[Guid("B593D99D-094E-4BFE-BE32-A52744872D82")]
	public sealed class MySqlDataGeneratorProviderModule : MySqlProviderModule
	{
	}
}
