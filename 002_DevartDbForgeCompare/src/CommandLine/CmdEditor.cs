/*
 * Models a command-line settings editor as a tree of attributes. Each attribute has a key, an
 * optional value model and an optional dependency check against a shared parameters object. A
 * CmdEditorBuilder subclass supplies the tree and per-key defaults through its virtual hooks, and
 * the base constructor fixes each attribute's first on/off state. CmdEditorModel then keeps that
 * state in the builder model's dictionary as the user toggles attributes. Value models read and
 * write parameter properties through converters, so editing a value changes the parameters that
 * the command text is built from.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Devart.DbForge.UI.CommandLineSettingsEditor.Models;
using Devart.Shell;

namespace Devart.DbForge.UI.CommandLineSettingsEditor
{
	public class BaseCommandLineParameters
	{
		public bool NeedAssemblyName { get; set; } = true;
	}

	public class CmdBuilderModel
	{
		public BaseCommandLineParameters Parameters { get; protected set; }
		public IIocContainer Container { get; protected set; }
		/// <summary>
		/// Keyed by attribute key. Readers in this code treat a key that is missing from the
		/// dictionary as off.
		/// </summary>
		public IDictionary<string, bool> AttributesToEnabledStatus { get; } = new Dictionary<string, bool>();

		/// <summary>
		/// The command text of the attributes that are on.
		/// </summary>
		public virtual string GetCommandText() => "";
	}

	public class CmdEditorModel
	{
		public CmdBuilderModel BuilderModel { get; set; }
		public IList<CmdAttributeModel> Attributes { get; set; }
		public Action<CmdAttributeModel> Refresh { get; set; }

		/// <summary>
		/// Flattens the tree depth first, parent before children, so a composite A with children B
		/// and C yields A, B, C.
		/// </summary>
		public IEnumerable<CmdAttributeModel> AllAttributes => Attributes.SelectMany(a => a.SelfAndChildren);

		/// <summary>
		/// Turns an attribute on or off and re-checks those that depend on others.
		/// </summary>
		public void SetEnabled(CmdAttributeModel attribute, bool enabled)
		{
			// If the changed attribute has its own failing dependency check, the loop below turns
			// it straight back off.
			BuilderModel.AttributesToEnabledStatus[attribute.Key] = enabled;
			// Every dependent attribute is re-checked after each change, not only those tied to
			// the changed one. A failing check switches an attribute off, but a passing check
			// never switches it back on.
			foreach (var other in AllAttributes.Where(a => a.DependencyChecker != null))
				if (!other.DependencyChecker.Check(BuilderModel.Parameters))
					BuilderModel.AttributesToEnabledStatus[other.Key] = false;
		}

		/// <summary>
		/// An attribute without a checker is always available.
		/// </summary>
		public bool IsAvailable(CmdAttributeModel attribute) => attribute.DependencyChecker == null || attribute.DependencyChecker.Check(BuilderModel.Parameters);
	}

	public class AttributeDependencyChecker
	{
		private readonly Func<BaseCommandLineParameters, bool> check;

		public AttributeDependencyChecker(Func<BaseCommandLineParameters, bool> check)
		{
			this.check = check;
		}

		public bool Check(BaseCommandLineParameters parameters) => check(parameters);
	}

	/// <summary>
	/// Reads and writes an attribute's value on the parameters; a dialog may pick it.
	/// </summary>
	public interface IAttributeDialogValueConverter
	{
		string GetValue(BaseCommandLineParameters parameters);
		void SetValue(BaseCommandLineParameters parameters, string value);
		string Filter { get; }
		bool SaveDialog { get; }
	}

	public interface IAttributeEnumerableValueConverter
	{
		IEnumerable<string> Values { get; }
		string GetValue(BaseCommandLineParameters parameters);
		void SetValue(BaseCommandLineParameters parameters, string value);
	}

	/// <summary>
	/// A file name kept in a string property of the parameters.
	/// </summary>
	public class FileDialogValueConverter<T> : IAttributeDialogValueConverter where T : BaseCommandLineParameters
	{
		private readonly PropertyInfo property;

		public FileDialogValueConverter(Expression<Func<T, string>> property, string filter, bool save)
		{
			// The expression must be a direct property access such as p => p.CompFile. Any other
			// body shape fails these casts when the converter is constructed.
			this.property = (PropertyInfo)((MemberExpression)property.Body).Member;
			Filter = filter;
			SaveDialog = save;
		}

		public string Filter { get; }
		public bool SaveDialog { get; }
		/// <summary>
		/// Both accessors go through reflection on the property captured above, so parameters must
		/// be of a type that declares it. The value is stored exactly as given, including null or
		/// empty.
		/// </summary>
		public string GetValue(BaseCommandLineParameters parameters) => (string)property.GetValue(parameters);
		public void SetValue(BaseCommandLineParameters parameters, string value) => property.SetValue(parameters, value);
	}

	public class SaveFileDialogValueConverter<T> : FileDialogValueConverter<T> where T : BaseCommandLineParameters
	{
		public SaveFileDialogValueConverter(Expression<Func<T, string>> property, string filter) : base(property, filter, true)
		{
		}
	}

	public class OpenFileDialogValueConverter<T> : FileDialogValueConverter<T> where T : BaseCommandLineParameters
	{
		public OpenFileDialogValueConverter(Expression<Func<T, string>> property, string filter) : base(property, filter, false)
		{
		}
	}

	/// <summary>
	/// Builds the attribute tree of a command-line editor and the first on/off state of each
	/// attribute, in list order so that dependent attributes see those before them.
	/// </summary>
	public abstract class CmdEditorBuilder
	{
		protected CmdEditorBuilder(IIocContainer container, BaseCommandLineParameters parameters)
		{
			Container = container;
			// The virtual InitializeModel and BuildAttributesModel run from the base constructor,
			// before any subclass constructor body. Overrides can rely only on Container, which is
			// assigned first, and on what they set themselves.
			InitializeModel(parameters);
			var attributes = BuildAttributesModel();
			var editor = new CmdEditorModel { BuilderModel = BuilderModel, Attributes = attributes };
			foreach (var attribute in editor.AllAttributes)
				BuilderModel.AttributesToEnabledStatus[attribute.Key] = GetAttributeEnabledStatus(attribute.Key) && editor.IsAvailable(attribute);
			EditorModel = editor;
		}

		protected IIocContainer Container { get; }
		public CmdBuilderModel BuilderModel { get; protected set; }
		public CmdEditorModel EditorModel { get; }
		public abstract string MainAttributeName { get; }

		protected abstract IList<CmdAttributeModel> BuildAttributesModel();

		protected abstract void InitializeModel(BaseCommandLineParameters parameters);

		protected CmdAttributeModel GetAttributeModel(string key, CmdCompositeAttributeModel parent, bool isComposite, bool hasCheckBox)
		{
			// Parent is only recorded on the new model. The model is not added to the parent's
			// Children, so the builder has to call Add itself.
			var model = isComposite ? new CmdCompositeAttributeModel() : new CmdAttributeModel();
			model.Key = key;
			model.Name = GetAttributeName(key);
			model.Parent = parent;
			model.HasCheckBox = hasCheckBox;
			model.InputEnabled = GetAttributeInputState(key);
			model.ValueModel = GetAttributeValueModel(key);
			model.DependencyChecker = GetAttributeDependencyCheker(key);
			return model;
		}

		/// <summary>
		/// The defaults below mean: no dependency, input disabled, name equal to the key, no value
		/// model, and off.
		/// </summary>
		protected virtual AttributeDependencyChecker GetAttributeDependencyCheker(string attributeKey) => null;
		protected virtual bool GetAttributeInputState(string attributeKey) => false;
		protected virtual string GetAttributeName(string attributeKey) => attributeKey;
		protected virtual CmdAttributeValueModel GetAttributeValueModel(string attributeKey) => null;
		protected virtual bool GetAttributeEnabledStatus(string attributeKey) => false;
	}
}

namespace Devart.DbForge.UI.CommandLineSettingsEditor.Models
{
	public class CmdAttributeModel
	{
		public string Key { get; set; }
		public string Name { get; set; }
		public CmdCompositeAttributeModel Parent { get; set; }
		public bool HasCheckBox { get; set; }
		public bool InputEnabled { get; set; }
		public CmdAttributeValueModel ValueModel { get; set; }
		public AttributeDependencyChecker DependencyChecker { get; set; }
		public virtual IEnumerable<CmdAttributeModel> SelfAndChildren => new[] { this };
	}

	public class CmdCompositeAttributeModel : CmdAttributeModel
	{
		public IList<CmdAttributeModel> Children { get; } = new List<CmdAttributeModel>();
		public void Add(CmdAttributeModel child) => Children.Add(child);
		/// <summary>
		/// Recursive, so nested composites flatten fully, depth first.
		/// </summary>
		public override IEnumerable<CmdAttributeModel> SelfAndChildren => new[] { this }.Concat(Children.SelectMany(c => c.SelfAndChildren));
	}

	public abstract class CmdAttributeValueModel
	{
		protected CmdAttributeValueModel(CmdBuilderModel model)
		{
			Model = model;
		}

		protected CmdBuilderModel Model { get; }
		public abstract string Value { get; set; }
	}

	public class CmdAttributeButtonEditValueModel : CmdAttributeValueModel
	{
		public CmdAttributeButtonEditValueModel(CmdBuilderModel model, IAttributeDialogValueConverter converter) : base(model)
		{
			Converter = converter;
		}

		public IAttributeDialogValueConverter Converter { get; }
		/// <summary>
		/// Nothing is cached; each read and write goes straight to the parameters, so the shown
		/// value always matches the current property.
		/// </summary>
		public override string Value { get => Converter.GetValue(Model.Parameters); set => Converter.SetValue(Model.Parameters, value); }
	}

	public class CmdAttributeEnumerableValueModel : CmdAttributeValueModel
	{
		public CmdAttributeEnumerableValueModel(CmdBuilderModel model, IAttributeEnumerableValueConverter converter) : base(model)
		{
			Converter = converter;
		}

		public IAttributeEnumerableValueConverter Converter { get; }
		public override string Value { get => Converter.GetValue(Model.Parameters); set => Converter.SetValue(Model.Parameters, value); }
	}
}
