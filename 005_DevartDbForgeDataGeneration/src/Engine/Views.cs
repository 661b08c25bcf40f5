/*
 * Supplies the Windows Forms settings views and the view models they edit for the generators'
 * options. A view receives a GeneratorOptionsViewModel and builds its controls in OnReady. It
 * writes edits straight into the options object and then calls NotifyChanged, which raises
 * PropertyChanged for Options so that listeners can react. Most views are empty subclasses of the
 * property-grid view. The enum and constant views build their own editors, and the
 * geometry-collection view model hands out one plain view model per shape's options.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Devart.DbForge.DataGeneration.Interfaces;
using Devart.DbForge.DataGeneration.MySql.Options;
using Devart.DbForge.DataGeneration.Options;

namespace Devart.DbForge.DataGeneration.Views
{
	/// <summary>
	/// What a settings view edits: the generator's options.
	/// </summary>
	public class GeneratorOptionsViewModel : INotifyPropertyChanged
	{
		public GeneratorOptionsViewModel(IGeneratorOptions options) { Options = options; }

		[Browsable(false)]
		public IGeneratorOptions Options { get; }

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// PropertyChanged is null when nobody listens, and the null-conditional call then does
		/// nothing.
		/// </summary>
		protected void OnPropertyChanged(string name) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));

		/// <summary>
		/// Tells the listeners that an option changed (the preview is made again).
		/// </summary>
		public void NotifyChanged() => OnPropertyChanged(nameof(Options));
	}

	/// <summary>
	/// A settings view that shows the options in a property grid.
	/// </summary>
	public class OptionsGridView : UserControl, IGeneratorOptionsView
	{
		private readonly PropertyGrid grid = new PropertyGrid { Dock = DockStyle.Fill, ToolbarVisible = false, HelpVisible = false };

		public OptionsGridView()
		{
			Controls.Add(grid);
			// Every edit in the grid notifies through the view model; with no view model set,
			// nothing is raised.
			grid.PropertyValueChanged += (s, e) => ViewModel?.NotifyChanged();
		}

		public GeneratorOptionsViewModel ViewModel { get; set; }

		/// <summary>
		/// Must run after ViewModel is set. The grid edits the options object itself, so changes
		/// take effect without being copied back.
		/// </summary>
		public virtual void OnReady() => grid.SelectedObject = ViewModel?.Options;
	}

	public class MinMaxGeneratorView : OptionsGridView { }
	public class WeightedListView : OptionsGridView { }
	public class StringGeneratorSettingsView : OptionsGridView { }
	public class DateTimeGeneratorSettingsView : OptionsGridView { }
	public class IP4AddressGeneratorView : OptionsGridView { }

	/// <summary>
	/// The members of the ENUM or SET column; the checked ones are generated.
	/// </summary>
	public class EnumGeneratorView : UserControl, IGeneratorOptionsView
	{
		private readonly CheckedListBox list = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };
		/// <summary>
		/// True while OnReady fills the list, so any ItemCheck raised by the fill does not rewrite
		/// the options.
		/// </summary>
		private bool filling;

		public EnumGeneratorView()
		{
			Controls.Add(list);
			list.ItemCheck += (s, e) =>
			{
				if (filling)
					return;
				var options = (MySqlEnumGeneratorOptions)ViewModel.Options;
				var value = (string)list.Items[e.Index];
				// ItemCheck fires before the state changes, so the clicked value takes e.NewValue
				// and the others keep their old selection. Rebuilding from ColumnType.Values keeps
				// the column's order. Example: with values a, b, c and c selected, checking a
				// gives [a, c].
				options.SelectedValues = options.ColumnType.Values.Where(v => v == value ? e.NewValue == CheckState.Checked : options.SelectedValues.Contains(v)).ToList();
				ViewModel.NotifyChanged();
			};
		}

		public GeneratorOptionsViewModel ViewModel { get; set; }

		public void OnReady()
		{
			var options = (MySqlEnumGeneratorOptions)ViewModel.Options;
			filling = true;
			list.Items.Clear();
			foreach (var value in options.ColumnType.Values)
				list.Items.Add(value, options.SelectedValues.Contains(value));
			filling = false;
		}
	}

	/// <summary>
	/// Edits a weighted list's items and gives back a new list, so that the grid sees a changed value
	/// and the preview is made again when the editor closes.
	/// </summary>
	public class WeightedListEditor : System.ComponentModel.Design.CollectionEditor
	{
		public WeightedListEditor(Type type) : base(type) { }

		/// <summary>
		/// Needs a non-null value whose type has a public constructor taking the edited collection;
		/// otherwise the call throws.
		/// </summary>
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value) =>
			Activator.CreateInstance(value.GetType(), base.EditValue(context, provider, value));
	}

	public class WeightedListViewModel : GeneratorOptionsViewModel { public WeightedListViewModel(IGeneratorOptions o) : base(o) { } }
	public class StringOptionsViewModel : GeneratorOptionsViewModel { public StringOptionsViewModel(IGeneratorOptions o) : base(o) { } }
	public class DateTimeOptionsViewModel : GeneratorOptionsViewModel { public DateTimeOptionsViewModel(IGeneratorOptions o) : base(o) { } }
	public class IP4AddressOptionsViewModel : GeneratorOptionsViewModel { public IP4AddressOptionsViewModel(IGeneratorOptions o) : base(o) { } }
	public class EnumGeneratorOptionsViewModel : GeneratorOptionsViewModel { public EnumGeneratorOptionsViewModel(IGeneratorOptions o) : base(o) { } }

	/// <summary>
	/// The constant's editor fits the column type; the base editor is a text box.
	/// </summary>
	public class ConstantGeneratorViewModel : GeneratorOptionsViewModel
	{
		protected IGeneratorOptions options;

		public ConstantGeneratorViewModel(IGeneratorOptions options) : base(options) { this.options = options; }

		public virtual BaseEdit GetUserDefinedConstantControl() => new TextEdit();

		/// <summary>
		/// Step and limits of a DECIMAL/FLOAT/DOUBLE column's spin editor, from its precision and scale.
		/// </summary>
		protected void GetTypeProperties(DgColumnType type, out decimal increment, out decimal minValue, out decimal maxValue)
		{
			// A missing scale defaults to 2 and a missing precision to 18; precision is capped at
			// 28 and the step at 10 decimal places. Example: precision 10 and scale 2 give 8
			// digits, a step of 0.01 and limits of ±99,999,999.99.
			var scale = type.Scale ?? 2;
			var digits = Math.Min(type.Precision ?? 18, 28) - scale;
			increment = 1m / (decimal)Math.Pow(10, Math.Min(scale, 10));
			// A scale above the precision gives negative digits, which are clamped to 0, so the
			// limit is 1 minus the step; e.g. precision 2 and scale 5 give ±0.99999. Digits of 28
			// or more use decimal.MaxValue.
			maxValue = digits >= 28 ? decimal.MaxValue : (decimal)Math.Pow(10, Math.Max(digits, 0)) - increment;
			minValue = -maxValue;
		}
	}

	internal class ConstantGeneratorOptionsViewModel : MySql.Views.MySqlConstantGeneratorViewModel
	{
		public ConstantGeneratorOptionsViewModel(IGeneratorOptions options) : base(options) { }
	}

	/// <summary>
	/// One editor for the constant, typed by the column; its value is written back as invariant text.
	/// </summary>
	public class ConstantGeneratorView : UserControl, IGeneratorOptionsView
	{
		public GeneratorOptionsViewModel ViewModel { get; set; }

		public void OnReady()
		{
			// Clearing first makes a repeated OnReady replace the editor instead of adding a
			// second one.
			Controls.Clear();
			// Both casts throw InvalidCastException unless the view model is a
			// ConstantGeneratorViewModel and its options are MySqlConstantGeneratorOptions.
			var vm = (ConstantGeneratorViewModel)ViewModel;
			var options = (MySqlConstantGeneratorOptions)vm.Options;
			var editor = vm.GetUserDefinedConstantControl();
			editor.Dock = DockStyle.Top;
			try
			{
				// A stored text that the editor rejects with FormatException is dropped, leaving
				// the editor at its default; null or empty text leaves it there too.
				if (!string.IsNullOrEmpty(options.Value))
					editor.EditValue = options.Value;
			}
			catch (FormatException)
			{
			}
			// Attached after the initial value is set, so loading does not write back to the
			// options or raise a notification.
			editor.EditValueChanged += (s, e) =>
			{
				var v = editor.EditValue;
				// DateTime values are stored in a year-month-day, 24-hour pattern. Other values go
				// through the invariant culture, so a decimal 1.5 becomes "1.5" in any locale.
				options.Value = v is DateTime d ? d.ToString("yyyy-MM-dd HH:mm:ss") : Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture);
				ViewModel.NotifyChanged();
			};
			Controls.Add(editor);
		}
	}
}

namespace Devart.DbForge.DataGeneration.MySql
{
	public class MySqlWeightedListViewModel : global::Devart.DbForge.DataGeneration.Views.WeightedListViewModel { public MySqlWeightedListViewModel(IGeneratorOptions o) : base(o) { } }
}

namespace Devart.DbForge.DataGeneration.MySql.Views
{
	using Devart.DbForge.DataGeneration.Views;

	public class MySqlPointGeneratorView : OptionsGridView { }
	public class MySqlLineStringGeneratorView : OptionsGridView { }
	public class MySqlPolygonGeneratorView : OptionsGridView { }
	public class MySqlMultiPointGeneratorView : OptionsGridView { }
	public class MySqlMultiLineStringGeneratorView : OptionsGridView { }
	public class MySqlMultiPolygonGeneratorView : OptionsGridView { }

	public class MySqlMultiPointGeneratorOptionsViewModel : GeneratorOptionsViewModel { public MySqlMultiPointGeneratorOptionsViewModel(IGeneratorOptions o) : base(o) { } }
	public class MySqlPolygonGeneratorOptionsViewModel : GeneratorOptionsViewModel { public MySqlPolygonGeneratorOptionsViewModel(IGeneratorOptions o) : base(o) { } }
}

namespace Devart.DbForge.DataGeneration.MySql.Views
{
	using Devart.DbForge.DataGeneration.Views;

	/// <summary>
	/// The geometry-collection view model: the object count range and one view model per shape.
	/// </summary>
	public class MySqlGeometryCollectionGeneratorOptionsViewModel : GeneratorOptionsViewModel
	{
		public MySqlGeometryCollectionGeneratorOptionsViewModel(IGeneratorOptions options) : base(options) { }

		private MySqlGeometryCollectionGeneratorOptions GeometryOptions => (MySqlGeometryCollectionGeneratorOptions)Options;

		/// <summary>
		/// Exposed as decimal, but the setter casts to short, so fractions are cut toward zero (3.7
		/// stores 3), and a value outside short's range throws OverflowException.
		/// </summary>
		public decimal MinSpatialObjectsCount { get => GeometryOptions.MinSpatialObjectsCount; set { GeometryOptions.MinSpatialObjectsCount = (short)value; OnPropertyChanged(nameof(MinSpatialObjectsCount)); } }
		public decimal MaxSpatialObjectsCount { get => GeometryOptions.MaxSpatialObjectsCount; set { GeometryOptions.MaxSpatialObjectsCount = (short)value; OnPropertyChanged(nameof(MaxSpatialObjectsCount)); } }

		public decimal GetMinAllowedSpatialObjectsCount() => GeometryOptions.MinAllowedSpatialObjectsCount;
		public decimal GetMaxAllowedSpatialObjectsCount() => GeometryOptions.MaxAllowedSpatialObjectsCount;
		/// <summary>
		/// Each call wraps the collection's own nested options, so edits in a shape's tab change
		/// them directly. A new model's NotifyChanged reaches only its own listeners, not this
		/// model's.
		/// </summary>
		public GeneratorOptionsViewModel CreatePointViewModel() => new GeneratorOptionsViewModel(GeometryOptions.PointGeneratorOptions);
		public GeneratorOptionsViewModel CreateLineStringViewModel() => new GeneratorOptionsViewModel(GeometryOptions.LineStringGeneratorOptions);
		public GeneratorOptionsViewModel CreatePolygonViewModel() => new GeneratorOptionsViewModel(GeometryOptions.PolygonGeneratorOptions);
		public GeneratorOptionsViewModel CreateMultiPointViewModel() => new GeneratorOptionsViewModel(GeometryOptions.MultiPointGeneratorOptions);
		public GeneratorOptionsViewModel CreateMultiLineStringViewModel() => new GeneratorOptionsViewModel(GeometryOptions.MultiLineStringGeneratorOptions);
		public GeneratorOptionsViewModel CreateMultiPolygonViewModel() => new GeneratorOptionsViewModel(GeometryOptions.MultiPolygonGeneratorOptions);
	}
}
