/*
 * Holds the MySQL data compare UI constants (command group, context prefix, provider id) in one
 * shared instance; the private constructor leaves Instance as the only way to get one.
 */
using System;
using Devart.DbForge.Compare;
using Devart.DbForge;
using Devart.Shell;

namespace Devart.DbForge.Compare.MySql
{
public sealed class MySqlDataCompareUIConsts : CompareUIConsts
{
	private static readonly MySqlDataCompareUIConsts instance = new MySqlDataCompareUIConsts();

	private MySqlDataCompareUIConsts()
	{
	}

	public static MySqlDataCompareUIConsts Instance => instance;

	public override string CommandGroup => "MySqlDatabaseCompare";

	public override string ContextPrefix => "MySql";

	public override Guid ProviderId => Constants.MySqlProviderId;
}
}
