/*
 * Marks MySqlDateTime and MySqlDecimal as provider-specific for the cache data source. The test is
 * exact type equality, so any other type, including a subclass, yields false.
 */
using System;
using Devart.Data.MySql;
using Devart.DbForge.DataGeneration.GeneralGenerator;
using Devart.DbForge.DataGeneration.MySql;

namespace Devart.DbForge.DataGeneration.MySql
{
  public class MySqlCacheDataSource : CacheDataSource
  {
    protected override bool IsProviderSpecificType(Type type)
    {
      return type == typeof(MySqlDateTime) || type == typeof(MySqlDecimal);
    }
  }
}
