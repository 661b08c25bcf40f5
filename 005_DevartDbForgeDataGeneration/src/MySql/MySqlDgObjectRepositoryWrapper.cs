/*
 * Adapts an object repository for the data generator by collecting members of a requested object
 * type from every root database.
 */
using System.Collections.Generic;
using Devart.DbForge;
using Devart.DbForge.Repository;
using Devart.DbForge.DataGeneration.Interfaces;

namespace Devart.DbForge.DataGeneration.MySql
{
  public class MySqlDgObjectRepositoryWrapper : IDgObjectRepositoryWrapper
  {
    private IObjectRepository _repository;

    public MySqlDgObjectRepositoryWrapper(IObjectRepository repository)
    {
      _repository = repository;
    }

    public List<IDbObjectModel> GetModels(DbObjectType type)
    {
      var dbs = _repository.GetRootObjects(DbObjectType.Database);
      var models = new List<IDbObjectModel>();
      // Results from all databases are concatenated in repository order. With no databases the
      // list is empty, and duplicates are not removed.
      foreach (var db in dbs)
        models.AddRange(db.Members.GetMembersOfType(type));

      return models;
    }
  }
}
