using System;

namespace Devart.DbForge
{
	public static class Constants
	{
		/// <summary>
		/// The MySQL provider's id, the same value as its provider module's Guid.
		/// </summary>
		public static readonly Guid MySqlProviderId = new Guid("B593D99D-094E-4BFE-BE32-A52744872D82");
	}
}
