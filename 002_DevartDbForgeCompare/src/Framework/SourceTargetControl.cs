/*
 * Describes and edits the two sides of a comparison. Destination keeps each side's settings in a
 * property dictionary that starts with MySQL 8.0.0 and utf8mb4_general_ci, and it reports which
 * properties apply to its storage type. SourceTargetControl places two Side group boxes next to
 * each other. Each Side writes the user's edits from its type, connection, database and folder
 * controls into its Destination, then sets the owner's MappingChanged and raises
 * DestinationChanged. SetDestination fills the controls from a Destination while a loading flag
 * holds back those writes and events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Devart.DbForge.Common.MySql;
using Devart.DbForge.Common.MySql.Constants;
using Devart.DbForge.Data;
using Devart.DbForge.MySql;

namespace Devart.DbForge.Controls
{
	/// <summary>
	/// The values are single bits so that a wizard can pass several supported types at once; Side
	/// offers only Database, ScriptsFolder and SourceControl from them.
	/// </summary>
	[Flags]
	public enum StorageTypes
	{
		None = 0,
		Database = 1,
		Project = 2,
		Scripts = 4,
		Archive = 8,
		ScriptsFolder = 16,
		SourceControl = 32
	}

	public enum DestinationProperty
	{
		FolderPath,
		ServerVersion,
		Collation,
		ServerType,
		RepositoryInfo,
		RevisionId,
		SchemaName,
		Metadata,
		Connection
	}

	public interface IDestination
	{
		StorageTypes Type { get; }

		object GetProperty(DestinationProperty property);

		void SetProperty(DestinationProperty property, object value);

		bool IsPropertySupported(DestinationProperty property);
	}

	/// <summary>
	/// One side of a comparison as the user chose it: a connection and database, or a folder with
	/// the server version and collation its scripts are written for.
	/// </summary>
	public class Destination : IDestination
	{
		/// <summary>
		/// Defaults that a side keeps until they are overwritten through SetProperty.
		/// </summary>
		private readonly Dictionary<DestinationProperty, object> properties = new Dictionary<DestinationProperty, object>
		{
			[DestinationProperty.ServerVersion] = new MySqlServerVersion(new Version(8, 0, 0), MySqlServerType.MySql),
			[DestinationProperty.ServerType] = MySqlServerType.MySql,
			[DestinationProperty.Collation] = "utf8mb4_general_ci"
		};

		public Destination(StorageTypes type)
		{
			Type = type;
		}

		public StorageTypes Type { get; set; }

		/// <summary>
		/// A property that was never set and has no default reads as null.
		/// </summary>
		public object GetProperty(DestinationProperty property) => properties.TryGetValue(property, out var value) ? value : null;

		public void SetProperty(DestinationProperty property, object value) => properties[property] = value;

		public bool IsPropertySupported(DestinationProperty property)
		{
			switch (property)
			{
				case DestinationProperty.FolderPath:
				case DestinationProperty.RepositoryInfo:
				case DestinationProperty.RevisionId:
					// Folder, repository and revision apply only to scripts folders and source
					// control, and Connection only to databases; every other property is supported
					// for all types.
					return Type == StorageTypes.ScriptsFolder || Type == StorageTypes.SourceControl;
				case DestinationProperty.Connection:
					return Type == StorageTypes.Database;
				default:
					return true;
			}
		}
	}

	/// <summary>
	/// The source and target panels of a comparison wizard.
	/// </summary>
	public class SourceTargetControl : UserControl
	{
		private readonly Side source, target;

		public SourceTargetControl(StorageTypes supportedTypes)
		{
			var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2 };
			table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
			table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
			source = new Side("Source", supportedTypes, this);
			target = new Side("Target", supportedTypes, this);
			table.Controls.Add(source, 0, 0);
			table.Controls.Add(target, 1, 0);
			Controls.Add(table);
		}

		public event EventHandler DestinationChanged;

		public StorageTypes SourceStorageType => source.Destination.Type;

		public StorageTypes TargetStorageType => target.Destination.Type;

		/// <summary>
		/// The setter casts, so assigning an IDestination that is not a Destination throws
		/// InvalidCastException.
		/// </summary>
		public IDestination SourceDestination { get => source.Destination; set => source.SetDestination((Destination)value); }

		public IDestination TargetDestination { get => target.Destination; set => target.SetDestination((Destination)value); }

		public bool MappingChanged { get; set; }

		private void OnChanged()
		{
			// Any user edit on either side sets this to true; this class never resets it to false.
			MappingChanged = true;
			DestinationChanged?.Invoke(this, EventArgs.Empty);
		}

		private class Side : GroupBox
		{
			private readonly SourceTargetControl owner;
			private readonly ComboBox type = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Top };
			private readonly ComboBox connection = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Top };
			private readonly ComboBox database = new ComboBox { Dock = DockStyle.Top };
			private readonly TextBox folder = new TextBox { Dock = DockStyle.Top };
			private bool loading;

			public Side(string caption, StorageTypes supported, SourceTargetControl owner)
			{
				this.owner = owner;
				Text = caption;
				Dock = DockStyle.Fill;
				// Only these three types can be picked, in this order, whatever other flags
				// supported holds.
				foreach (var t in new[] { StorageTypes.Database, StorageTypes.ScriptsFolder, StorageTypes.SourceControl })
					if ((supported & t) != 0)
						type.Items.Add(t);
				// When there is no current connections option group, the list starts empty.
				connection.Items.AddRange((MySqlConnectionsOptionGroup.Current?.GetConnections() ?? new List<MySqlDataConnection>()).Cast<object>().ToArray());
				// Top-docked controls stack with the last added at the top, so adding them in
				// reverse shows Type first and Folder last, each under its label.
				foreach (var control in new Control[] { folder, Label("Folder"), database, Label("Database"), connection, Label("Connection"), type, Label("Type") })
					Controls.Add(control);
				type.SelectedIndexChanged += (s, e) => Update(() => Destination.Type = (StorageTypes)type.SelectedItem);
				connection.SelectedIndexChanged += (s, e) => Update(() =>
				{
					Destination.SetProperty(DestinationProperty.Connection, connection.SelectedItem);
					database.Items.Clear();
					try
					{
						// If the databases cannot be listed, the error is shown and the list stays
						// empty, but the connection remains set on the destination.
						database.Items.AddRange(((MySqlDataConnection)connection.SelectedItem).GetDatabases().Cast<object>().ToArray());
					}
					catch (Exception ex)
					{
						Devart.Shell.ServiceManager.Messages?.ShowError(FindForm(), ex.Message);
					}
				});
				database.TextChanged += (s, e) => Update(() => Destination.SetProperty(DestinationProperty.SchemaName, database.Text));
				folder.TextChanged += (s, e) => Update(() => Destination.SetProperty(DestinationProperty.FolderPath, folder.Text));
				SetDestination(new Destination(StorageTypes.Database));
			}

			public Destination Destination { get; private set; }

			private static Label Label(string text) => new Label { Text = text, Dock = DockStyle.Top, Height = 18 };

			/// <summary>
			/// Changes that SetDestination makes while filling the controls are ignored, so loading
			/// a destination never marks the mapping as changed.
			/// </summary>
			private void Update(Action action)
			{
				if (loading)
					return;
				action();
				owner.OnChanged();
			}

			public void SetDestination(Destination destination)
			{
				loading = true;
				Destination = destination;
				type.SelectedItem = destination.Type;
				var chosen = destination.GetProperty(DestinationProperty.Connection);
				// A connection that is not in the list is added to it so that it can be selected
				// and shown.
				if (chosen != null && !connection.Items.Contains(chosen))
					connection.Items.Add(chosen);
				connection.SelectedItem = chosen;
				// A missing schema name or folder shows as empty text; the TextChanged events this
				// raises are held back by loading.
				database.Text = (string)destination.GetProperty(DestinationProperty.SchemaName) ?? "";
				folder.Text = (string)destination.GetProperty(DestinationProperty.FolderPath) ?? "";
				loading = false;
			}
		}
	}
}
