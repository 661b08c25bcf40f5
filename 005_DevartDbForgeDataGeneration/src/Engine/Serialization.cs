using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using Devart.DbForge.DataGeneration.Options;
using Devart.Shell;

namespace Devart.DbForge.DataGeneration.Serialization
{
	/// <summary>
	/// Upgrades a saved document of an earlier version before it is read.
	/// </summary>
	public abstract class DgDocumentConverter
	{
		protected DgDocumentConverter(IIocContainer container) { Container = container; }

		protected IIocContainer Container { get; }

		/// <summary>
		/// The common part needs no upgrade: only a document without a root does not open at all.
		/// </summary>
		public virtual bool NeedConvert(XDocument document) => document.Root == null;

		public virtual void Convert(XDocument document)
		{
			if (document.Root == null)
				document.Add(new XElement(nameof(DocSerializeModel)));
		}

		protected XmlNamespaceManager CreateNamespaceManager()
		{
			var manager = new XmlNamespaceManager(new NameTable());
			manager.AddNamespace("xsi", "http://www.w3.org/2001/XMLSchema-instance");
			return manager;
		}
	}

	public class DgColumnModel
	{
		[XmlAttribute] public string Name { get; set; }
		[XmlAttribute] public bool Checked { get; set; } = true;
		public DgColumn Column { get; set; }
		public Guid GeneratorId { get; set; }
		public GeneratorOptions GeneratorOptions { get; set; }
	}

	public class DgTableModel
	{
		[XmlAttribute] public string Name { get; set; }
		[XmlAttribute] public bool Checked { get; set; } = true;
		[XmlAttribute] public int RowsCount { get; set; } = 100;
		public List<DgColumnModel> Columns { get; set; } = new List<DgColumnModel>();
	}

	/// <summary>
	/// A .dgen document: the target and, per table and column, the generator and its options.
	/// </summary>
	[XmlRoot("DocSerializeModel")]
	public class DocSerializeModel
	{
		public static string DgenVersion => "7.2";

		[XmlAttribute] public string Version { get; set; } = DgenVersion;
		public string ConnectionName { get; set; }
		public string ConnectionString { get; set; }
		public string Database { get; set; }
		public List<DgTableModel> Tables { get; set; } = new List<DgTableModel>();

		private static XmlSerializer serializer;

		/// <summary>
		/// Every concrete options type is an extra type, so its class name is its xsi:type.
		/// </summary>
		private static XmlSerializer Serializer => serializer ?? (serializer = new XmlSerializer(typeof(DocSerializeModel),
			typeof(DocSerializeModel).Assembly.GetTypes().Where(t => typeof(GeneratorOptions).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericType).Concat(new[] { typeof(EnumItem) }).ToArray()));

		public void Save(string fileName)
		{
			using (var writer = File.Create(fileName))
				Serializer.Serialize(writer, this);
		}

		/// <summary>
		/// Reads a file, upgrading it first when the converter says it is old.
		/// </summary>
		public static DocSerializeModel Load(string fileName, DgDocumentConverter converter)
		{
			var document = XDocument.Load(fileName);
			if (converter != null && converter.NeedConvert(document))
				converter.Convert(document);
			using (var reader = document.CreateReader())
				return (DocSerializeModel)Serializer.Deserialize(reader);
		}
	}
}

namespace Devart.DbForge.DataGeneration.GeneralGenerator
{
	/// <summary>
	/// Reads the first column of a query's rows; provider-specific values become CLR values.
	/// </summary>
	public abstract class CacheDataSource
	{
		protected virtual bool IsProviderSpecificType(Type type) => false;

		public List<object> Read(string connectionString, string query)
		{
			var values = new List<object>();
			using (var connection = new Devart.Data.MySql.MySqlConnection(connectionString))
			{
				connection.Open();
				using (var command = connection.CreateCommand())
				{
					command.CommandText = query;
					using (var reader = command.ExecuteReader())
						while (reader.Read())
						{
							var value = reader.GetValue(0);
							values.Add(value != null && IsProviderSpecificType(value.GetType()) ? value.ToString() : value);
						}
				}
			}
			return values;
		}
	}
}
