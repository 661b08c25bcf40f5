using System;
using System.IO;
using System.Windows.Forms;

namespace Devart.Shell
{
	/// <summary>
	/// What a wizard page sees of its wizard.
	/// </summary>
	public interface IWizard
	{
		IWin32Window Window { get; }

		bool IsPropertySupported(string propertyName);

		void SetProperty(string propertyName, object value);
	}

	[Flags]
	public enum WizardButtons
	{
		None = 0,
		Back = 1,
		Next = 2,
		Finish = 4,
		Cancel = 8,
		Action = 16,
		Save = 32
	}

	[Flags]
	public enum UISequenceSteps
	{
		None = 0,
		FileMemory = 1,
		Schemas = 2,
		Compare = 4,
		AccessOptionPages = 8,
		AccessOptions = 16
	}

	public interface IPropertyProvider
	{
		object GetProperty(string name);

		void SetProperty(string name, object value);
	}
}

namespace Devart.Shell.Common
{
	public static class DocumentUtils
	{
		/// <summary>
		/// The first name of "name.ext", "name1.ext", "name2.ext"… that no open document and no file uses.
		/// </summary>
		public static string GenerateNextMoniker(string name, string extension)
		{
			var open = ServiceManager.Documents?.OpenDocuments;
			for (var i = 0; ; i++)
			{
				var moniker = name + (i == 0 ? "" : i.ToString()) + extension;
				if (!File.Exists(moniker) && (open == null || !System.Linq.Enumerable.Any(open, d => string.Equals(Path.GetFileName(d.FileName), moniker, StringComparison.OrdinalIgnoreCase))))
					return moniker;
			}
		}
	}
}

namespace Devart.Shell.UI
{
	/// <summary>
	/// A page of a wizard; the wizard loads its state when it is shown and saves it when it is left.
	/// </summary>
	public class WizardPage : UserControl
	{
		public WizardPage(IWizard wizard)
		{
			Wizard = wizard;
		}

		public IWizard Wizard { get; }

		public void LoadState(bool reload) => LoadStateInternal(reload);

		public virtual void SaveState()
		{
		}

		protected virtual void LoadStateInternal(bool reload)
		{
		}
	}
}
