/*
 * Upgrades saved MySQL data-generation XML documents to the current format. NeedConvert first asks
 * the base converter, then reads the root Version attribute. For each version range it probes with
 * XPath for elements whose xsi:type names an older options class. Convert runs the base conversion
 * when needed, stamps the current version, then renames every such xsi:type to its MySQL-specific
 * class in one pass that ignores the version. Each Exist check pairs with a Convert method using
 * the same XPath, so anything NeedConvert detects gets rewritten.
 */
using System;
using System.Text;
using System.Xml.Linq;
using System.Xml.XPath;
using Devart.DbForge.DataGeneration.Serialization;
using Devart.Shell;

namespace Devart.DbForge.DataGeneration
{
  internal sealed class MySqlDgDocumentConverter : DgDocumentConverter
  {
    public MySqlDgDocumentConverter(IIocContainer container) : base(container)
    {
    }

    /// <summary>
    /// Returns true at the first match. A missing or unparsable Version becomes 0.0, so every range
    /// applies. For example, "6.5" skips the first two blocks and checks only Python options (below
    /// 7.0) and Date options (below 7.2). Version "7.2" or later returns false unless the base
    /// converter asked for conversion.
    /// </summary>
    public override bool NeedConvert(XDocument document)
    {
      if (base.NeedConvert(document))
        return true;
      XAttribute versionAttribute = document.Root.Attribute("Version");

      if (!Version.TryParse(versionAttribute?.Value, out Version version))
        version = new Version();

      // This range is inclusive: "5.0" is checked here, but "5.0.1" compares greater than 5.0 and
      // is not.
      if (version <= new Version(5, 0))
      {
        // The xsi prefix used in the XPath queries must be bound in this manager, or the query
        // throws.
        var manager = CreateNamespaceManager();

        if (ExistWeightedListItemMySqlEnumItemValues(document, manager) ||
              ExistRealGeneratorOptions(document, manager) ||
              ExistTimeGeneratorOptions(document, manager) ||
              ExistFloatGeneratorOptions(document, manager)
             )
          return true;
      }

      if (version < new Version(6, 0))
      {
        var manager = CreateNamespaceManager();

        if (ExistDatabaseTableValuesGeneratorOptions(document, manager))
          return true;
      }

      if (version < new Version(7, 0))
      {
        var manager = CreateNamespaceManager();

        if (ExistPythonGeneratorOptions(document, manager))
          return true;
      }


      if (version < new Version(7, 2))
      {
        var manager = CreateNamespaceManager();

        if (ExistDateGeneratorOptions(document, manager))
          return true;
      }

      return false;
    }

    /// <summary>
    /// Unlike NeedConvert, the renames below do not depend on the file's version; each does nothing
    /// when its query finds no element.
    /// </summary>
    public override void Convert(XDocument document)
    {
      // The base conversion runs before the version stamp and the renames, and is skipped when the
      // base converter reports nothing to do.
      if (base.NeedConvert(document))
        base.Convert(document);

      // Sets the root Version to DocSerializeModel.DgenVersion, creating the attribute if absent,
      // even when no rename below matches.
      document.Root.SetAttributeValue("Version", DocSerializeModel.DgenVersion);

      // XPath compares namespace URIs, not prefixes, so a document that binds another prefix to
      // the schema-instance namespace still matches.
      var manager = new System.Xml.XmlNamespaceManager(new System.Xml.NameTable());
      manager.AddNamespace("xsi", "http://www.w3.org/2001/XMLSchema-instance");

      // Each rename's target name differs from every source name queried here, so the order of
      // these seven calls does not change the result.
      ConvertWeightedListItemValues(document, manager);
      ConvertRealGeneratorOptions(document, manager);
      ConverDateGeneratorOptions(document, manager);
      ConvertTimeGeneratorOptions(document, manager);
      ConvertDatabaseTableValuesGeneratorOptions(document, manager);
      ConvertPythonGeneratorOptions(document, manager);
      ConvertFloatGeneratorOptions(document, manager);
    }

    /// <summary>
    /// Matches a Value element under any WeightedListItem anywhere in the document;
    /// XPathSelectElement stops at the first hit.
    /// </summary>
    private bool ExistWeightedListItemMySqlEnumItemValues(XDocument document, System.Xml.XmlNamespaceManager manager)
    {
      return document.Root.XPathSelectElement("//WeightedListItem/Value[@xsi:type='MySqlEnumItem']", manager) != null;
    }

    private void ConvertWeightedListItemValues(XDocument document, System.Xml.XmlNamespaceManager manager)
    {
      var weightedListItemValues = document.Root.XPathSelectElements("//WeightedListItem/Value[@xsi:type='MySqlEnumItem']", manager);
      foreach (var item in weightedListItemValues)
      {
        // Overwrites the xsi:type attribute in the schema-instance namespace with EnumItem's
        // simple type name, without its namespace; child content is left as it is.
        item.SetAttributeValue(
          XName.Get("type", manager.LookupNamespace("xsi")),
          typeof(Options.EnumItem).Name);
      }
    }

    private bool ExistRealGeneratorOptions(XDocument document, System.Xml.XmlNamespaceManager manager)
    {
      return document.Root.XPathSelectElement("//GeneratorOptions[@xsi:type='RealGeneratorOptions']", manager) != null;
    }

    /// <summary>
    /// Maps RealGeneratorOptions to MySqlFloatGeneratorOptions, while ConvertFloatGeneratorOptions
    /// maps FloatGeneratorOptions to MySqlDoubleGeneratorOptions, so the two never feed each other.
    /// </summary>
    private void ConvertRealGeneratorOptions(XDocument document, System.Xml.XmlNamespaceManager manager)
    {
      var realGeneratorOptions = document.Root.XPathSelectElements("//GeneratorOptions[@xsi:type='RealGeneratorOptions']", manager);
      foreach (var item in realGeneratorOptions)
      {
        item.SetAttributeValue(
          XName.Get("type", manager.LookupNamespace("xsi")),
          typeof(MySql.Options.MySqlFloatGeneratorOptions).Name);
      }
    }

    private bool ExistTimeGeneratorOptions(XDocument document, System.Xml.XmlNamespaceManager manager)
    {
      return document.Root.XPathSelectElement("//GeneratorOptions[@xsi:type='TimeGeneratorOptions']", manager) != null;
    }

    /// <summary>
    /// NeedConvert probes for DateGeneratorOptions only in files below 7.2, yet Convert renames
    /// them in any file.
    /// </summary>
    private bool ExistDateGeneratorOptions(XDocument document, System.Xml.XmlNamespaceManager manager)
    {
      return document.Root.XPathSelectElement("//GeneratorOptions[@xsi:type='DateGeneratorOptions']", manager) != null;
    }

    private void ConverDateGeneratorOptions(XDocument document, System.Xml.XmlNamespaceManager manager)
    {
      var dateGeneratorOptions = document.Root.XPathSelectElements("//GeneratorOptions[@xsi:type='DateGeneratorOptions']", manager);
      foreach (var item in dateGeneratorOptions)
      {
        item.SetAttributeValue(
          XName.Get("type", manager.LookupNamespace("xsi")),
          typeof(MySql.Options.MySqlDateGeneratorOptions).Name);
      }
    }

    private void ConvertTimeGeneratorOptions(XDocument document, System.Xml.XmlNamespaceManager manager)
    {
      var timeGeneratorOptions = document.Root.XPathSelectElements("//GeneratorOptions[@xsi:type='TimeGeneratorOptions']", manager);
      foreach (var item in timeGeneratorOptions)
      {
        item.SetAttributeValue(
          XName.Get("type", manager.LookupNamespace("xsi")),
          typeof(MySql.Options.MySqlTimeGeneratorOptions).Name);
      }
    }

    private bool ExistPythonGeneratorOptions(XDocument document, System.Xml.XmlNamespaceManager manager)
    {
      return document.Root.XPathSelectElement("//GeneratorOptions[@xsi:type='PythonGeneratorOptions']", manager) != null;
    }

    private void ConvertPythonGeneratorOptions(XDocument document, System.Xml.XmlNamespaceManager manager)
    {
      var pythonGeneratorOptions = document.Root.XPathSelectElements("//GeneratorOptions[@xsi:type='PythonGeneratorOptions']", manager);
      foreach (var item in pythonGeneratorOptions)
      {
        item.SetAttributeValue(
          XName.Get("type", manager.LookupNamespace("xsi")),
          typeof(MySql.Options.MySqlPythonGeneratorOptions).Name);
      }
    }

    private bool ExistFloatGeneratorOptions(XDocument document, System.Xml.XmlNamespaceManager manager)
    {
      return document.Root.XPathSelectElement("//GeneratorOptions[@xsi:type='FloatGeneratorOptions']", manager) != null;
    }

    /// <summary>
    /// For example, an element with xsi:type="FloatGeneratorOptions" ends up with
    /// xsi:type="MySqlDoubleGeneratorOptions", and its children are untouched.
    /// </summary>
    private void ConvertFloatGeneratorOptions(XDocument document, System.Xml.XmlNamespaceManager manager)
    {
      var floatGeneratorOptions = document.Root.XPathSelectElements("//GeneratorOptions[@xsi:type='FloatGeneratorOptions']", manager);
      foreach (var item in floatGeneratorOptions)
      {
        item.SetAttributeValue(
          XName.Get("type", manager.LookupNamespace("xsi")),
          typeof(MySql.Options.MySqlDoubleGeneratorOptions).Name);
      }
    }

    /// <summary>
    /// NeedConvert probes this only for files below 6.0.
    /// </summary>
    private bool ExistDatabaseTableValuesGeneratorOptions(XDocument document, System.Xml.XmlNamespaceManager manager)
    {
      return document.Root.XPathSelectElement("//GeneratorOptions[@xsi:type='DatabaseTableValuesGeneratorOptions']", manager) != null;
    }

    private void ConvertDatabaseTableValuesGeneratorOptions(XDocument document, System.Xml.XmlNamespaceManager manager)
    {
      var databaseTableValuesGeneratorOptions = document.Root.XPathSelectElements("//GeneratorOptions[@xsi:type='DatabaseTableValuesGeneratorOptions']", manager);
      foreach (var item in databaseTableValuesGeneratorOptions)
      {
        item.SetAttributeValue(
          XName.Get("type", manager.LookupNamespace("xsi")),
          typeof(MySql.Options.MySqlDatabaseTableValuesGeneratorOptions).Name);
      }
    }
  }
}
