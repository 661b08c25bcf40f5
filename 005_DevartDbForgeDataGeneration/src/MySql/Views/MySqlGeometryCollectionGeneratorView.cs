/*
 * Builds MySQL-specific editors for data-generation options: a constant-value editor chosen by
 * column type, and a geometry-collection options view. The constant view model picks a DevExpress
 * editor by the upper-case column type name, sets ranges and masks from the column's signedness,
 * precision and scale, and falls back to the base editor for other names. The geometry view binds
 * its min/max object-count spin edits to its view model. On its first OnReady it builds six tabs,
 * each holding a child geometry view, and on every call it hands each child a fresh view model.
 */
namespace Devart.DbForge.DataGeneration.MySql.Views
{
	using System;
	using DevExpress.Utils;
	using DevExpress.XtraEditors;
	using DevExpress.XtraEditors.Controls;
	using DevExpress.XtraEditors.Repository;
	using Devart.DbForge.DataGeneration;
	using Devart.DbForge.DataGeneration.Interfaces;
	using Devart.DbForge.DataGeneration.Options;
	using Devart.DbForge.DataGeneration.Views;
	using Devart.Shell;
	using Devart.Windows.Forms.XtraEditors;

	/// <summary>
	/// Overrides only the user-defined constant editor, so all other constant-generator behaviour
	/// comes from the base view model.
	/// </summary>
	internal class MySqlConstantGeneratorViewModel : ConstantGeneratorViewModel
	{
		public MySqlConstantGeneratorViewModel(IGeneratorOptions options) : base(options)
		{
		}

		public override BaseEdit GetUserDefinedConstantControl()
		{
			// Signedness is computed once and read by every numeric case; an unsigned column gets
			// a lower bound of 0 in each of them.
			bool isUnsigned = ((GeneratorOptions)options).Container.Resolve<IDgColumnTypeHelper>().IsUnsigned(options.ColumnType);
			BaseEdit baseEdit;
			// The match is exact and case-sensitive, so a name such as "int" in lower case reaches
			// the default branch and gets the base editor.
			switch (options.ColumnType.Name)
			{
			case "BOOL":
				ComboBoxEdit comboBoxEdit = new ComboBoxEdit();
				comboBoxEdit.Properties.Items.AddRange(new bool[]
				{
						true,
						false
				});
				// With the text editor hidden the user can only pick true or false from the list
				// and cannot type other text.
				comboBoxEdit.Properties.TextEditStyle = TextEditStyles.HideTextEditor;
				comboBoxEdit.Properties.ValidateOnEnterKey = true;
				baseEdit = comboBoxEdit;
				break;
			case "TINYINT":
				SpinEdit tinyIntEdit = new SpinEdit
				{
					Properties = 
					{
						AllowNullInput = DefaultBoolean.False,
						IsFloatValue = false,
						MinValue = (isUnsigned ? 0 : -128),
						MaxValue = (isUnsigned ? 255 : 127),
						ValidateOnEnterKey = true
					}
				};
				baseEdit = tinyIntEdit;
				break;
			case "SMALLINT":
				SpinEdit smallIntEdit = new SpinEdit
				{
					Properties = 
					{
						AllowNullInput = DefaultBoolean.False,
						IsFloatValue = false,
						MinValue = (isUnsigned ? 0 : -32768),
						MaxValue = (isUnsigned ? 65535 : 32767),
						ValidateOnEnterKey = true
					}
				};
				baseEdit = smallIntEdit;
				break;
			case "MEDIUMINT":
				SpinEdit mediumIntEdit = new SpinEdit
				{
					Properties = 
					{
						AllowNullInput = DefaultBoolean.False,
						IsFloatValue = false,
						MinValue = (isUnsigned ? 0 : -8388608),
						MaxValue = (isUnsigned ? 16777215 : 8388607),
						ValidateOnEnterKey = true
					}
				};
				baseEdit = mediumIntEdit;
				break;
			// Both branches of the conditional are int, so the unsigned -1 becomes 4294967295 when
			// cast to uint, while 2147483647 passes through unchanged.
			case "INT":
				SpinEdit intEdit = new SpinEdit
				{
					Properties = 
					{
						AllowNullInput = DefaultBoolean.False,
						IsFloatValue = false,
						MinValue = (isUnsigned ? 0 : -2147483648),
						MaxValue = (uint)(isUnsigned ? -1 : 2147483647),
						ValidateOnEnterKey = true
					}
				};
				baseEdit = intEdit;
				break;
			// Same trick in 64 bits: (ulong)(-1L) is 18446744073709551615, the unsigned upper
			// bound, and the result is then widened to decimal for MaxValue.
			case "BIGINT":
				SpinEdit bigIntEdit = new SpinEdit
				{
					Properties = 
					{
						AllowNullInput = DefaultBoolean.False,
						IsFloatValue = false,
						MinValue = (isUnsigned ? 0L : long.MinValue),
						MaxValue = (ulong)(isUnsigned ? -1L : long.MaxValue),
						ValidateOnEnterKey = true
					}
				};
				baseEdit = bigIntEdit;
				break;
			// For FLOAT and DOUBLE, increment, minimum and maximum come from GetTypeProperties.
			// Unsigned columns replace only the minimum with 0 and keep the returned maximum.
			case "DOUBLE":
			case "FLOAT":
			{
				SpinEdit floatEdit = new SpinEdit
				{
					Properties = 
					{
						AllowNullInput = DefaultBoolean.False,
						IsFloatValue = true
					}
				};
				decimal increment;
				decimal maxValue;
				decimal minValue;
				GetTypeProperties(options.ColumnType, out increment, out minValue, out maxValue);
				floatEdit.Properties.Increment = increment;
				floatEdit.Properties.MinValue = (isUnsigned ? 0m : minValue);
				floatEdit.Properties.MaxValue = maxValue;
				floatEdit.Properties.ValidateOnEnterKey = true;
				baseEdit = floatEdit;
				break;
			}
			// DECIMAL and NUMERIC use the digit mask from GetFormatString both for editing and
			// display, so the shown value keeps the column's precision and scale.
			case "DECIMAL":
			case "NUMERIC":
			{
				SpinEdit decimalEdit = new SpinEdit
				{
					Properties = 
					{
						AllowNullInput = DefaultBoolean.False,
						EditMask = this.GetFormatString(options.ColumnType)
					}
				};
				decimalEdit.Properties.DisplayFormat.FormatString = decimalEdit.Properties.EditMask;
				decimalEdit.Properties.IsFloatValue = true;
				decimal increment;
				decimal minValue;
				decimal maxValue;
				GetTypeProperties(options.ColumnType, out increment, out minValue, out maxValue);
				decimalEdit.Properties.Increment = increment;
				decimalEdit.Properties.MinValue = (isUnsigned ? 0m : minValue);
				decimalEdit.Properties.MaxValue = maxValue;
				decimalEdit.Properties.ValidateOnEnterKey = true;
				baseEdit = decimalEdit;
				break;
			}
			// DATE shows a calendar without time editing, while DATETIME below turns time editing
			// on and fixes its time part to hours, minutes and seconds.
			case "DATE":
			{
				DDateEdit dDateEdit = new DDateEdit();
				dDateEdit.Properties.AllowNullInput = DefaultBoolean.False;
				dDateEdit.Properties.CalendarTimeEditing = DefaultBoolean.False;
				dDateEdit.Properties.TextEditStyle = TextEditStyles.HideTextEditor;
				dDateEdit.Properties.ValidateOnEnterKey = true;
				dDateEdit.Properties.DisplayFormat.FormatString = this.GetFormatString(options.ColumnType);
				dDateEdit.Properties.EditMask = this.GetFormatString(options.ColumnType);
				baseEdit = dDateEdit;
				break;
			}
			case "DATETIME":
			{
				DDateEdit dateTimeEdit = new DDateEdit();
				dateTimeEdit.Properties.AllowNullInput = DefaultBoolean.False;
				dateTimeEdit.Properties.CalendarTimeEditing = DefaultBoolean.True;
				dateTimeEdit.Properties.TextEditStyle = TextEditStyles.HideTextEditor;
				dateTimeEdit.Properties.ValidateOnEnterKey = true;
				dateTimeEdit.Properties.DisplayFormat.FormatString = this.GetFormatString(options.ColumnType);
				dateTimeEdit.Properties.EditMask = this.GetFormatString(options.ColumnType);
				dateTimeEdit.Properties.CalendarTimeProperties.EditMask = "HH:mm:ss";
				baseEdit = dateTimeEdit;
				break;
			}
			// The TIME editor reuses its edit mask as display format, so typed and shown text have
			// the same layout.
			case "TIME":
			{
				TimeEdit timeEdit = new TimeEdit
				{
					Properties = 
					{
						AllowNullInput = DefaultBoolean.False,
						EditMask = this.GetFormatString(options.ColumnType),
						ValidateOnEnterKey = true
					}
				};
				timeEdit.Properties.DisplayFormat.FormatString = timeEdit.Properties.EditMask;
				timeEdit.Properties.Mask.UseMaskAsDisplayFormat = true;
				timeEdit.Properties.TextEditStyle = TextEditStyles.HideTextEditor;
				baseEdit = timeEdit;
				break;
			}
			// Any type name not listed above, including lower-case spellings, is handled by the
			// base view model.
			default:
				baseEdit = base.GetUserDefinedConstantControl();
				break;
			}
			return baseEdit;
		}

		/// <summary>
		/// Builds an edit/display format from the helper's type classification. The branch order
		/// matters: integer is tested first, so an integer type never gets a digit mask, and a type
		/// matching none of the checks gets an empty string.
		/// </summary>
		private string GetFormatString(DgColumnType c)
		{
			IDgColumnTypeHelper dgColumnTypeHelper = ((GeneratorOptions)options).Container.Resolve<IDgColumnTypeHelper>(new object[0]);
			string result;
			if (dgColumnTypeHelper.IsInteger(c))
			{
				result = string.Empty;
			}
			else if (dgColumnTypeHelper.IsFloat(c) || dgColumnTypeHelper.IsNumeric(c))
			{
				// A missing or -1 scale or precision means the size is unknown, so the general "G"
				// format is used instead of a fixed digit mask.
				if (c.Scale == null || c.Scale.Value == -1 || c.Precision == null || c.Precision.Value == -1)
				{
					result = "G";
				}
				else if (c.Scale.Value == 0)
				{
					result = new string('#', c.Precision.Value);
				}
				else
				{
					// Integer digits are precision minus scale. For example, precision 5 and scale
					// 2 give "###.##", and precision 4 with scale 0 takes the branch above and
					// gives "####".
					result = new System.Text.StringBuilder().Append('#', c.Precision.Value - c.Scale.Value).Append('.').Append('#', c.Scale.Value).ToString();
				}
			}
			else if (dgColumnTypeHelper.IsDateTimeOffset(c))
			{
				result = "dd/MM/yyyy HH:mm:ss.fff";
			}
			else if (dgColumnTypeHelper.IsDateTime(c))
			{
				// Unlike the switch in GetUserDefinedConstantControl, these name checks ignore
				// case.
				if (string.Equals(c.Name, "date", StringComparison.OrdinalIgnoreCase))
				{
					result = "d";
				}
				else if (string.Equals(c.Name, "time", StringComparison.OrdinalIgnoreCase))
				{
					result = "HH\\:mm\\:ss";
				}
				else if (string.Equals(c.Name, "smalldatetime", StringComparison.OrdinalIgnoreCase))
				{
					result = "dd/MM/yyyy HH:mm";
				}
				else
				{
					result = "dd/MM/yyyy HH:mm:ss";
				}
			}
			else
			{
				result = string.Empty;
			}
			return result;
		}
	}
}

namespace Devart.DbForge.DataGeneration.MySql.Views
{
	using System.Windows.Forms;
	using DevExpress.XtraEditors;
	using DevExpress.XtraTab;
	using Devart.DbForge.DataGeneration.Interfaces;
	using Devart.DbForge.DataGeneration.Views;
	using Devart.DbForge.MySql;
	using Devart.Shell.Controls;

	/// <summary>
	/// Lets the user set how many geometry objects a generated collection holds and configure each
	/// geometry kind on its own tab. ViewModel must be set before OnReady is called.
	/// </summary>
	public class MySqlGeometryCollectionGeneratorView : ScalableControl, IGeneratorOptionsView
	{
		/// <summary>
		/// The six child views stay null until the first OnReady creates them together with their
		/// tab pages, and later calls reuse them.
		/// </summary>
		private MySqlPointGeneratorView pointView;

		private MySqlLineStringGeneratorView lineStringView;

		private MySqlPolygonGeneratorView polygonView;

		private MySqlMultiPointGeneratorView multiPointView;

		private MySqlMultiLineStringGeneratorView multiLineStringView;

		private MySqlMultiPolygonGeneratorView multiPolygonView;

		private GeneratorOptionsViewModel viewModel;

		private System.ComponentModel.IContainer components;

		private TableLayoutPanel tlpLayoutPanel;

		private LabelControl lbMin;

		private LabelControl lbMax;

		private SpinEdit seMinGeometryObjects;

		private SpinEdit seMaxGeometryObjects;

		private LabelControl lbGeometryObjects;

		private XtraTabControl xtraTabControl;

		public GeneratorOptionsViewModel ViewModel
		{
			get
			{
				return viewModel;
			}
			set
			{
				viewModel = value;
			}
		}

		public MySqlGeometryCollectionGeneratorView()
		{
			InitializeComponent();
			LocalizeComponent();
		}

		/// <summary>
		/// The cast throws InvalidCastException if ViewModel is not the geometry-collection view
		/// model. Existing bindings are cleared first because WinForms rejects a second binding to
		/// the same "Value" property, so calling OnReady again would otherwise fail.
		/// </summary>
		public void OnReady()
		{
			MySqlGeometryCollectionGeneratorOptionsViewModel generatorViewModel = (MySqlGeometryCollectionGeneratorOptionsViewModel)ViewModel;
			seMinGeometryObjects.DataBindings.Clear();
			seMaxGeometryObjects.DataBindings.Clear();
			// Ranges from the view model replace the designer's 2..10 limits on both editors
			// before the values are bound.
			seMinGeometryObjects.Properties.MinValue = (seMaxGeometryObjects.Properties.MinValue = generatorViewModel.GetMinAllowedSpatialObjectsCount());
			seMinGeometryObjects.Properties.MaxValue = (seMaxGeometryObjects.Properties.MaxValue = generatorViewModel.GetMaxAllowedSpatialObjectsCount());
			seMinGeometryObjects.DataBindings.Add("Value", generatorViewModel, "MinSpatialObjectsCount", false, DataSourceUpdateMode.OnPropertyChanged);
			seMaxGeometryObjects.DataBindings.Add("Value", generatorViewModel, "MaxSpatialObjectsCount", false, DataSourceUpdateMode.OnPropertyChanged);
			// Tabs are built only when none exist, so repeated OnReady calls do not add duplicate
			// pages.
			if (xtraTabControl.TabPages.Count == 0)
			{
				SuspendLayout();
				xtraTabControl.SuspendLayout();
				Control pointPage = xtraTabControl.TabPages.Add("Point");
				pointPage.SuspendLayout();
				pointPage.Padding = new Padding(8);
				pointView = new MySqlPointGeneratorView();
				pointView.SuspendLayout();
				pointView.Dock = DockStyle.Fill;
				pointView.Margin = new Padding(0);
				pointPage.Controls.Add(pointView);
				Control lineStringPage = xtraTabControl.TabPages.Add("Linestring");
				lineStringPage.SuspendLayout();
				lineStringPage.Padding = new Padding(8);
				lineStringView = new MySqlLineStringGeneratorView();
				lineStringView.SuspendLayout();
				lineStringView.Dock = DockStyle.Fill;
				lineStringView.Margin = new Padding(0);
				lineStringPage.Controls.Add(lineStringView);
				Control polygonPage = xtraTabControl.TabPages.Add("Polygon");
				polygonPage.SuspendLayout();
				polygonPage.Padding = new Padding(8);
				polygonView = new MySqlPolygonGeneratorView();
				polygonView.SuspendLayout();
				polygonView.Dock = DockStyle.Fill;
				polygonView.Margin = new Padding(0);
				polygonPage.Controls.Add(polygonView);
				Control multiPointPage = xtraTabControl.TabPages.Add("MultiPoint");
				multiPointPage.SuspendLayout();
				multiPointPage.Padding = new Padding(8);
				multiPointView = new MySqlMultiPointGeneratorView();
				multiPointView.SuspendLayout();
				multiPointView.Dock = DockStyle.Fill;
				multiPointView.Margin = new Padding(0);
				multiPointPage.Controls.Add(multiPointView);
				Control multiLineStringPage = xtraTabControl.TabPages.Add("MultiLinestring");
				multiLineStringPage.SuspendLayout();
				multiLineStringPage.Padding = new Padding(8);
				multiLineStringView = new MySqlMultiLineStringGeneratorView();
				multiLineStringView.SuspendLayout();
				multiLineStringView.Dock = DockStyle.Fill;
				multiLineStringView.Margin = new Padding(0);
				multiLineStringPage.Controls.Add(multiLineStringView);
				Control multiPolygonPage = xtraTabControl.TabPages.Add("MultiPolygon");
				multiPolygonPage.SuspendLayout();
				multiPolygonPage.Padding = new Padding(8);
				multiPolygonView = new MySqlMultiPolygonGeneratorView();
				multiPolygonView.SuspendLayout();
				multiPolygonView.Dock = DockStyle.Fill;
				multiPolygonView.Margin = new Padding(0);
				multiPolygonPage.Controls.Add(multiPolygonView);
				// Each page's first control is the child view added above, so this loop resumes
				// layout for every child and page suspended during setup.
				foreach (XtraTabPage item in xtraTabControl.TabPages)
				{
					item.Controls[0].ResumeLayout();
					item.ResumeLayout();
				}
				xtraTabControl.ResumeLayout();
				ResumeLayout(true);
			}
			// Each call builds a new child view model from the current parent view model, so the
			// children follow whichever options object was bound last.
			pointView.ViewModel = generatorViewModel.CreatePointViewModel();
			pointView.OnReady();
			lineStringView.ViewModel = generatorViewModel.CreateLineStringViewModel();
			lineStringView.OnReady();
			polygonView.ViewModel = generatorViewModel.CreatePolygonViewModel();
			polygonView.OnReady();
			multiPointView.ViewModel = generatorViewModel.CreateMultiPointViewModel();
			multiPointView.OnReady();
			multiLineStringView.ViewModel = generatorViewModel.CreateMultiLineStringViewModel();
			multiLineStringView.OnReady();
			multiPolygonView.ViewModel = generatorViewModel.CreateMultiPolygonViewModel();
			multiPolygonView.OnReady();
			// The first tab, Point, is selected again on every call.
			xtraTabControl.SelectedTabPageIndex = 0;
		}

		/// <summary>
		/// Frees the designer's component container when disposing, then lets the base class
		/// release the controls.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Lays out a three-column table: labels in column 0, the min/max spin edits in column 1
		/// under their caption, and the tab control in column 2 spanning all four rows.
		/// </summary>
		private void InitializeComponent()
		{
			tlpLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			lbMin = new DevExpress.XtraEditors.LabelControl();
			seMinGeometryObjects = new DevExpress.XtraEditors.SpinEdit();
			lbMax = new DevExpress.XtraEditors.LabelControl();
			seMaxGeometryObjects = new DevExpress.XtraEditors.SpinEdit();
			lbGeometryObjects = new DevExpress.XtraEditors.LabelControl();
			xtraTabControl = new DevExpress.XtraTab.XtraTabControl();
			tlpLayoutPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)seMinGeometryObjects.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)seMaxGeometryObjects.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)xtraTabControl).BeginInit();
			SuspendLayout();
			tlpLayoutPanel.AutoSize = true;
			tlpLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			tlpLayoutPanel.ColumnCount = 3;
			tlpLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			tlpLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			tlpLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100f));
			tlpLayoutPanel.Controls.Add(lbMin, 0, 1);
			tlpLayoutPanel.Controls.Add(seMinGeometryObjects, 1, 1);
			tlpLayoutPanel.Controls.Add(lbMax, 0, 2);
			tlpLayoutPanel.Controls.Add(seMaxGeometryObjects, 1, 2);
			tlpLayoutPanel.Controls.Add(lbGeometryObjects, 1, 0);
			tlpLayoutPanel.Controls.Add(xtraTabControl, 2, 0);
			tlpLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			tlpLayoutPanel.Location = new System.Drawing.Point(0, 0);
			tlpLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
			tlpLayoutPanel.Name = "tlpLayoutPanel";
			tlpLayoutPanel.Padding = new System.Windows.Forms.Padding(0, 0, 8, 0);
			tlpLayoutPanel.RowCount = 4;
			tlpLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			tlpLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			tlpLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			tlpLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100f));
			tlpLayoutPanel.Size = new System.Drawing.Size(703, 307);
			tlpLayoutPanel.TabIndex = 9;
			lbMin.AllowHtmlString = true;
			lbMin.Anchor = System.Windows.Forms.AnchorStyles.Left;
			lbMin.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
			lbMin.Location = new System.Drawing.Point(4, 24);
			lbMin.Margin = new System.Windows.Forms.Padding(4, 0, 0, 8);
			lbMin.Name = "lbMin";
			lbMin.Size = new System.Drawing.Size(24, 13);
			lbMin.TabIndex = 0;
			lbMin.Text = "<b>&Min</b>:";
			seMinGeometryObjects.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			seMinGeometryObjects.EditValue = new decimal(new int[4]
			{
				2,
				0,
				0,
				0
			});
			seMinGeometryObjects.Location = new System.Drawing.Point(36, 21);
			seMinGeometryObjects.Margin = new System.Windows.Forms.Padding(4, 0, 4, 8);
			seMinGeometryObjects.Name = "seMinGeometryObjects";
			seMinGeometryObjects.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[1]
			{
				new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)
			});
			seMinGeometryObjects.Properties.IsFloatValue = false;
			seMinGeometryObjects.Properties.Mask.EditMask = "N00";
			seMinGeometryObjects.Properties.Mask.UseMaskAsDisplayFormat = true;
			seMinGeometryObjects.Properties.MaxLength = 2;
			seMinGeometryObjects.Properties.MaxValue = new decimal(new int[4]
			{
				10,
				0,
				0,
				0
			});
			seMinGeometryObjects.Properties.MinValue = new decimal(new int[4]
			{
				2,
				0,
				0,
				0
			});
			seMinGeometryObjects.Properties.ValidateOnEnterKey = true;
			seMinGeometryObjects.Size = new System.Drawing.Size(86, 20);
			seMinGeometryObjects.TabIndex = 1;
			lbMax.AllowHtmlString = true;
			lbMax.Anchor = System.Windows.Forms.AnchorStyles.Left;
			lbMax.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
			lbMax.Location = new System.Drawing.Point(4, 52);
			lbMax.Margin = new System.Windows.Forms.Padding(4, 0, 0, 0);
			lbMax.Name = "lbMax";
			lbMax.Size = new System.Drawing.Size(28, 13);
			lbMax.TabIndex = 2;
			lbMax.Text = "<b>Ma&x</b>:";
			seMaxGeometryObjects.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			seMaxGeometryObjects.EditValue = new decimal(new int[4]
			{
				10,
				0,
				0,
				0
			});
			seMaxGeometryObjects.Location = new System.Drawing.Point(36, 49);
			seMaxGeometryObjects.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			seMaxGeometryObjects.Name = "seMaxGeometryObjects";
			seMaxGeometryObjects.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[1]
			{
				new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)
			});
			seMaxGeometryObjects.Properties.IsFloatValue = false;
			seMaxGeometryObjects.Properties.Mask.EditMask = "N00";
			seMaxGeometryObjects.Properties.Mask.UseMaskAsDisplayFormat = true;
			seMaxGeometryObjects.Properties.MaxLength = 2;
			seMaxGeometryObjects.Properties.MaxValue = new decimal(new int[4]
			{
				10,
				0,
				0,
				0
			});
			seMaxGeometryObjects.Properties.MinValue = new decimal(new int[4]
			{
				2,
				0,
				0,
				0
			});
			seMaxGeometryObjects.Properties.ValidateOnEnterKey = true;
			seMaxGeometryObjects.Size = new System.Drawing.Size(86, 20);
			seMaxGeometryObjects.TabIndex = 3;
			lbGeometryObjects.AllowHtmlString = true;
			lbGeometryObjects.Anchor = System.Windows.Forms.AnchorStyles.Left;
			lbGeometryObjects.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
			lbGeometryObjects.Location = new System.Drawing.Point(36, 4);
			lbGeometryObjects.Margin = new System.Windows.Forms.Padding(4);
			lbGeometryObjects.Name = "lbGeometryObjects";
			lbGeometryObjects.Size = new System.Drawing.Size(85, 13);
			lbGeometryObjects.TabIndex = 4;
			lbGeometryObjects.Text = "Geometry objects";
			xtraTabControl.Dock = System.Windows.Forms.DockStyle.Fill;
			xtraTabControl.Location = new System.Drawing.Point(130, 4);
			xtraTabControl.Margin = new System.Windows.Forms.Padding(4);
			xtraTabControl.Name = "xtraTabControl";
			tlpLayoutPanel.SetRowSpan(xtraTabControl, 4);
			xtraTabControl.Size = new System.Drawing.Size(561, 299);
			xtraTabControl.TabIndex = 0;
			base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			AutoSize = true;
			base.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			base.Controls.Add(tlpLayoutPanel);
			base.Margin = new System.Windows.Forms.Padding(0);
			base.Name = "MySqlGeometryCollectionGeneratorView";
			base.Size = new System.Drawing.Size(703, 307);
			tlpLayoutPanel.ResumeLayout(false);
			tlpLayoutPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)seMinGeometryObjects.Properties).EndInit();
			((System.ComponentModel.ISupportInitialize)seMaxGeometryObjects.Properties).EndInit();
			((System.ComponentModel.ISupportInitialize)xtraTabControl).EndInit();
			ResumeLayout(false);
			PerformLayout();
		}

		/// <summary>
		/// Runs after InitializeComponent so that resource strings replace the designer's label
		/// texts.
		/// </summary>
		private void LocalizeComponent()
		{
			lbMin.Text = MySqlDataGeneratorRes.MySqlGeometryCollectionGeneratorView_lbMin_Text;
			lbMax.Text = MySqlDataGeneratorRes.MySqlGeometryCollectionGeneratorView_lbMax_Text;
			lbGeometryObjects.Text = MySqlDataGeneratorRes.MySqlGeometryCollectionGeneratorView_lbGeometryObjects_Text;
		}
	}
}
