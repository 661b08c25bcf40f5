/*
 * Holds the MySQL schema compare UI constants in one shared instance, with the same command group,
 * context prefix and provider id as the data compare constants.
 */
using System;
using Devart.DbForge.Compare;
using Devart.DbForge;
using Devart.Shell;

namespace Devart.DbForge.Compare.MySql
{
public sealed class MySqlSchemaCompareUIConsts : CompareUIConsts
{
	private static readonly MySqlSchemaCompareUIConsts instance = new MySqlSchemaCompareUIConsts();

	private MySqlSchemaCompareUIConsts()
	{
	}

	public static MySqlSchemaCompareUIConsts Instance => instance;

	public override string CommandGroup => "MySqlDatabaseCompare";

	public override string ContextPrefix => "MySql";

	public override Guid ProviderId => Constants.MySqlProviderId;
}
}
