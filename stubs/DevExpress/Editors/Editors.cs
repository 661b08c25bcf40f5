// Stand-in for the DevExpress WinForms editors (not served by any registry): a small replacement over
// plain WinForms controls holding only the members the data generation views call.
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace DevExpress.Utils
{
	public enum DefaultBoolean { True, False, Default }

	public class FormatInfo
	{
		public string FormatString { get; set; }
	}
}

namespace DevExpress.XtraEditors.Repository
{
	public class MaskProperties
	{
		public string EditMask { get; set; }
		public bool UseMaskAsDisplayFormat { get; set; }
	}

	/// <summary>
	/// The editor settings; a change raises Changed so that the editor applies it.
	/// </summary>
	public class RepositoryItem : ISupportInitialize
	{
		public Utils.DefaultBoolean AllowNullInput { get; set; }
		public Controls.TextEditStyles TextEditStyle { get; set; }
		public bool ValidateOnEnterKey { get; set; }
		public string EditMask { get => Mask.EditMask; set => Mask.EditMask = value; }
		public MaskProperties Mask { get; } = new MaskProperties();
		public Utils.FormatInfo DisplayFormat { get; } = new Utils.FormatInfo();
		/// <summary>
		/// MaxLength and the Mask settings are only stored in this stub and never reach the hosted
		/// control, whereas DevExpress editors apply them to what is typed.
		/// </summary>
		public int MaxLength { get; set; }
		public ArrayList Buttons { get; } = new ArrayList();
		public void BeginInit() { }
		public void EndInit() { }
	}

	public class RepositoryItemSpinEdit : RepositoryItem
	{
		private decimal min = decimal.MinValue, max = decimal.MaxValue;
		internal Action Changed;
		public bool IsFloatValue { get; set; } = true;
		public decimal Increment { get; set; } = 1;
		public decimal MinValue { get => min; set { min = value; Changed?.Invoke(); } }
		public decimal MaxValue { get => max; set { max = value; Changed?.Invoke(); } }
	}

	public class ComboItems : ArrayList
	{
		public void AddRange(ICollection items) => base.AddRange(items);
	}

	public class RepositoryItemComboBox : RepositoryItem
	{
		public ComboItems Items { get; } = new ComboItems();
	}

	public class RepositoryItemDateEdit : RepositoryItem
	{
		public Utils.DefaultBoolean CalendarTimeEditing { get; set; }
		public RepositoryItem CalendarTimeProperties { get; } = new RepositoryItem();
	}
}

namespace DevExpress.XtraEditors.Controls
{
	public enum TextEditStyles { Standard, DisableTextEditor, HideTextEditor }

	public enum ButtonPredefines { Combo, Ellipsis, Glyph }

	public class EditorButton
	{
		public EditorButton(ButtonPredefines kind) { Kind = kind; }
		public ButtonPredefines Kind { get; }
	}
}

namespace DevExpress.XtraEditors
{
	using DevExpress.XtraEditors.Repository;

	public enum LabelAutoSizeMode { None, Horizontal, Vertical }

	/// <summary>
	/// An editor: a panel that hosts one WinForms control and exposes its value as EditValue.
	/// </summary>
	public abstract class BaseEdit : UserControl
	{
		public event EventHandler EditValueChanged;

		protected BaseEdit() { Height = 21; }

		public abstract object EditValue { get; set; }

		protected void OnEditValueChanged() => EditValueChanged?.Invoke(this, EventArgs.Empty);
	}

	public class TextEdit : BaseEdit
	{
		private readonly TextBox box = new TextBox { Dock = DockStyle.Fill };
		public TextEdit() { Controls.Add(box); box.TextChanged += (s, e) => OnEditValueChanged(); }
		public override object EditValue { get => box.Text; set => box.Text = Convert.ToString(value); }
	}

	public class SpinEdit : BaseEdit
	{
		private readonly NumericUpDown spin = new NumericUpDown { Dock = DockStyle.Fill };

		public SpinEdit()
		{
			Controls.Add(spin);
			Properties.Changed = Apply;
			Apply();
			spin.ValueChanged += (s, e) => OnEditValueChanged();
		}

		public RepositoryItemSpinEdit Properties { get; } = new RepositoryItemSpinEdit();

		private void Apply()
		{
			spin.Minimum = Properties.MinValue;
			spin.Maximum = Properties.MaxValue;
			spin.DecimalPlaces = Properties.IsFloatValue ? 2 : 0;
		}

		[Bindable(true)]
		public decimal Value
		{
			get => spin.Value;
			set => spin.Value = Math.Max(spin.Minimum, Math.Min(spin.Maximum, value));
		}

		public override object EditValue { get => Value; set => Value = Convert.ToDecimal(value); }
	}

	public class ComboBoxEdit : BaseEdit
	{
		private readonly ComboBox combo = new ComboBox { Dock = DockStyle.Fill, DropDownStyle = ComboBoxStyle.DropDownList };

		public ComboBoxEdit()
		{
			Controls.Add(combo);
			// Items are copied from Properties.Items only while the list box is empty, so items
			// added later are not shown, unlike DevExpress, which reads Properties.Items itself.
			combo.DropDown += (s, e) => { if (combo.Items.Count == 0) combo.Items.AddRange(Properties.Items.ToArray()); };
			combo.SelectedIndexChanged += (s, e) => OnEditValueChanged();
		}

		public RepositoryItemComboBox Properties { get; } = new RepositoryItemComboBox();

		public override object EditValue
		{
			get => combo.SelectedItem;
			set
			{
				if (combo.Items.Count == 0)
					combo.Items.AddRange(Properties.Items.ToArray());
				// A value whose text matches no item, ignoring case, clears the selection, so
				// EditValue reads back null, whereas the DevExpress ComboBoxEdit keeps whatever
				// value is set.
				combo.SelectedItem = combo.Items.Cast<object>().FirstOrDefault(i => string.Equals(Convert.ToString(i), Convert.ToString(value), StringComparison.OrdinalIgnoreCase));
			}
		}
	}

	public class DateEdit : BaseEdit
	{
		protected readonly DateTimePicker picker = new DateTimePicker { Dock = DockStyle.Fill, Format = DateTimePickerFormat.Custom };

		public DateEdit()
		{
			Controls.Add(picker);
			picker.ValueChanged += (s, e) => OnEditValueChanged();
		}

		public RepositoryItemDateEdit Properties { get; } = new RepositoryItemDateEdit();

		protected override void OnCreateControl()
		{
			base.OnCreateControl();
			var format = Properties.DisplayFormat.FormatString ?? Properties.EditMask ?? "yyyy-MM-dd";
			// A one-letter format is a standard pattern ("d": the short date), not a custom one.
			picker.CustomFormat = format.Length == 1 ? System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.GetAllDateTimePatterns(format[0])[0] : format;
		}

		public override object EditValue { get => picker.Value; set => picker.Value = Convert.ToDateTime(value); }
	}

	public class TimeEdit : BaseEdit
	{
		private readonly DateTimePicker picker = new DateTimePicker { Dock = DockStyle.Fill, Format = DateTimePickerFormat.Time, ShowUpDown = true };

		public TimeEdit()
		{
			Controls.Add(picker);
			picker.ValueChanged += (s, e) => OnEditValueChanged();
		}

		public RepositoryItem Properties { get; } = new RepositoryItem();

		public override object EditValue
		{
			get => picker.Value.TimeOfDay;
			set => picker.Value = DateTime.Today + (value is TimeSpan t ? t : Convert.ToDateTime(value).TimeOfDay);
		}
	}

	/// <summary>
	/// A label whose text may carry &lt;b&gt; tags when AllowHtmlString is on: tagged text is drawn bold.
	/// </summary>
	public class LabelControl : Label
	{
		public bool AllowHtmlString { get; set; }

		public LabelAutoSizeMode AutoSizeMode
		{
			get => AutoSize ? LabelAutoSizeMode.Horizontal : LabelAutoSizeMode.None;
			set => AutoSize = value != LabelAutoSizeMode.None;
		}

		public override string Text
		{
			get => base.Text;
			set
			{
				// Any <b> makes the whole label bold and every tag is removed, where DevExpress
				// bolds only the text inside the tags.
				if (AllowHtmlString && value != null && value.Contains("<b>"))
					Font = new Font(Font, FontStyle.Bold);
				base.Text = AllowHtmlString && value != null ? Regex.Replace(value, "<[^>]+>", "") : value;
			}
		}
	}
}

namespace DevExpress.XtraTab
{
	public class XtraTabPage : TabPage
	{
		public XtraTabPage(string text) : base(text) { }
	}

	public class XtraTabPageCollection : IEnumerable
	{
		private readonly TabControl owner;
		internal XtraTabPageCollection(TabControl owner) { this.owner = owner; }
		public int Count => owner.TabPages.Count;
		public XtraTabPage Add(string text)
		{
			var page = new XtraTabPage(text);
			owner.TabPages.Add(page);
			return page;
		}
		public IEnumerator GetEnumerator() => owner.TabPages.GetEnumerator();
	}

	public class XtraTabControl : TabControl, ISupportInitialize
	{
		public XtraTabControl() { TabPages = new XtraTabPageCollection(this); }
		public new XtraTabPageCollection TabPages { get; }
		public int SelectedTabPageIndex { get => SelectedIndex; set => SelectedIndex = value; }
		public void BeginInit() { }
		public void EndInit() { }
	}
}

namespace Devart.Windows.Forms.XtraEditors
{
	/// <summary>
	/// A date editor whose calendar can also edit the time.
	/// </summary>
	public class DDateEdit : DevExpress.XtraEditors.DateEdit
	{
		protected override void OnCreateControl()
		{
			base.OnCreateControl();
			if (Properties.CalendarTimeEditing == DevExpress.Utils.DefaultBoolean.True && string.IsNullOrEmpty(Properties.DisplayFormat.FormatString))
				picker.CustomFormat = "yyyy-MM-dd " + (Properties.CalendarTimeProperties.EditMask ?? "HH:mm:ss");
		}
	}
}
