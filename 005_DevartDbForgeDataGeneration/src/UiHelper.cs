/*
 * Supplies MySQL-specific text and behaviour to the data generator's UI through IDgUiHelper. It
 * provides resource strings for tooltips, hints and messages, uses the connection name as the
 * server name, formats database names, and reads category descriptions by reflection.
 */
using Devart.DbForge.DataGeneration.Generators;
using Devart.DbForge.DataGeneration.Interfaces;
using Devart.DbForge.MySql;
using Devart.Shell;

namespace Devart.DbForge.DataGeneration
{
  internal sealed class UiHelper : IDgUiHelper
  {
    public string TooltipProviderDatabase
    {
      get { return CompareSR.TooltipProviderDatabase; }
    }

    public string OptionsPageDescription { get { return MySqlDataGeneratorSR.WizardPageOptionsDescription; } }

    public string DescribeDatabaseText { get { return DataGeneratorSR.ProgressTitleDescribeDatabase; } }
   
    public string ArrowButtonHint
    {
      get { return DataGeneratorSR.ArrowButtonHint; }
    }

    public bool IsEmptyStringSupported { get { return true; } }

    public string GetDestinationServerName(IDataConnection connection)
    {
      return connection.Name;
    }
    public string SqlQueryWelcomeMessage
    {
      get { return MySqlDataGeneratorSR.SqlQueryWelcomeMessage; }
    }

    /// <summary>
    /// Get database name to string.
    /// </summary>
    /// <param name="databaseName">Database name.</param>
    /// <returns>DatabaseName as string.</returns>
    public string DatabaseNameToString(DgDatabaseName databaseName)
    {
      // A null name shows as "N/A"; otherwise DgDatabaseName's explicit string conversion supplies
      // the text.
      return databaseName == null ? "N/A" : (string)databaseName;
    }

    public string GetDgCategoryDescription(GeneratorCategory category)
    {
      // Reads the enum field named by category.ToString() and takes its first
      // DgCategoryDescriptionAttribute. A value with no matching field throws a null reference
      // error, and a field without the attribute throws on index 0.
      var descriptionAttribute = (DgCategoryDescriptionAttribute)category.GetType().GetField(category.ToString()).GetCustomAttributes(typeof(DgCategoryDescriptionAttribute), false)[0];
      return new StringResourceAttribute(descriptionAttribute.ResourceSource, descriptionAttribute.ResourceName).GetValue();
    }
  }
}
