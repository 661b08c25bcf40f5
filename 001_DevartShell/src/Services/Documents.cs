using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace Devart.Shell;

public interface IDocument : IDisposable
{
	string Name { get; }

	string FileName { get; set; }

	bool IsNew { get; set; }

	bool Modified { get; }

	event EventHandler ModifiedChanged;

	void SetModified(bool modified);

	/// <summary>
	/// The control that shows the document in its window.
	/// </summary>
	Control CreateView();

	void Load(string fileName);

	void Save(string fileName);
}

/// <summary>
/// What a document is opened with; View names the view that shows it.
/// </summary>
public class DocumentData
{
	public string View { get; set; }
}

public enum SaveOptions
{
	PromptSave,
	SaveChangesNoUI,
	NoSave
}

public enum FilterUsages
{
	Open = 1,
	Save = 2,
	All = 3
}

[AttributeUsage(AttributeTargets.Class)]
public class DocumentFactoryAttribute : Attribute
{
	public DocumentFactoryAttribute(string id)
	{
		Id = id;
	}

	public string Id { get; }
	public string Feature { get; set; }
}

[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
public class DocumentFactoryFilterAttribute : Attribute
{
	/// <summary>
	/// The resource key of the file dialog filter text.
	/// </summary>
	public string Name { get; set; }
	public Type Resource { get; set; }
	public int Order { get; set; }
	public FilterUsages Usage { get; set; }
}

[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
public class DocumentFactoryExtensionAttribute : Attribute
{
	public string Extension { get; set; }
	public int Order { get; set; }
}

/// <summary>
/// Creates the documents of one type; by default it resolves IDocument from the container whose id
/// is the factory's id, which the module that owns the document type fills.
/// </summary>
public abstract class DocumentFactory
{
	protected DocumentFactory(Guid providerId)
	{
		ProviderId = providerId;
	}

	public Guid ProviderId { get; }

	public string Id => ((DocumentFactoryAttribute)Attribute.GetCustomAttribute(GetType(), typeof(DocumentFactoryAttribute)))?.Id;

	public IEnumerable<string> Extensions => Attribute.GetCustomAttributes(GetType(), typeof(DocumentFactoryExtensionAttribute))
		.Cast<DocumentFactoryExtensionAttribute>().OrderBy(a => a.Order).Select(a => a.Extension);

	public virtual IDocument CreateDocument(string moniker, DocumentData data)
	{
		return ServiceManager.GetContainer(new Guid(Id)).Resolve<IDocument>(data ?? new DocumentData());
	}
}

public interface IDocumentService
{
	IList<IDocument> OpenDocuments { get; }

	void RegisterFactory(DocumentFactory factory);

	/// <summary>
	/// Creates a document of the type that the moniker's extension names; it is not shown yet.
	/// </summary>
	IDocument CreateDocument(string moniker, DocumentData data);

	/// <summary>
	/// Opens a file in a document window, or activates the window that shows it already.
	/// </summary>
	IDocument OpenDocument(string fileName);

	bool SaveDocument(IDocument document);

	bool CloseDocument(IDocument document, SaveOptions options);

	/// <summary>
	/// The file dialog filter of the document types that the given usage allows.
	/// </summary>
	string GetFilter(FilterUsages usage);
}

public class DocumentService : IDocumentService
{
	private readonly List<DocumentFactory> factories = new List<DocumentFactory>();

	public IList<IDocument> OpenDocuments { get; } = new List<IDocument>();

	public void RegisterFactory(DocumentFactory factory) => factories.Add(factory);

	private DocumentFactory FindFactory(string moniker)
	{
		var extension = Path.GetExtension(moniker).TrimStart('.');
		return factories.FirstOrDefault(f => f.Extensions.Any(e => string.Equals(e, extension, StringComparison.OrdinalIgnoreCase)))
			?? throw new NotSupportedException("No document type opens ." + extension + " files");
	}

	public IDocument CreateDocument(string moniker, DocumentData data)
	{
		var document = FindFactory(moniker).CreateDocument(moniker, data);
		document.FileName = moniker;
		document.IsNew = !File.Exists(moniker);
		return document;
	}

	public IDocument OpenDocument(string fileName)
	{
		fileName = Path.GetFullPath(fileName);
		var document = OpenDocuments.FirstOrDefault(d => string.Equals(d.FileName, fileName, StringComparison.OrdinalIgnoreCase));
		if (document == null)
		{
			document = CreateDocument(fileName, null);
			document.Load(fileName);
			document.IsNew = false;
			document.SetModified(false);
		}
		ServiceManager.Windows?.CreateDocumentWindow(document);
		return document;
	}

	/// <summary>
	/// A new document asks for its file name first; false when the user cancels.
	/// </summary>
	public bool SaveDocument(IDocument document)
	{
		var fileName = document.FileName;
		if (document.IsNew || !Path.IsPathRooted(fileName))
		{
			using (var dialog = new SaveFileDialog { FileName = Path.GetFileName(fileName), Filter = GetFilter(FilterUsages.Save, FindFactory(fileName)) })
			{
				if (dialog.ShowDialog(ServiceManager.Shell?.MainWindow) != DialogResult.OK)
					return false;
				fileName = dialog.FileName;
			}
		}
		document.Save(fileName);
		document.FileName = fileName;
		document.IsNew = false;
		document.SetModified(false);
		return true;
	}

	public bool CloseDocument(IDocument document, SaveOptions options)
	{
		if (document.Modified && options != SaveOptions.NoSave)
		{
			if (options == SaveOptions.PromptSave)
			{
				var answer = MessageBox.Show(ServiceManager.Shell?.MainWindow, "Save changes to " + document.Name + "?", Application.ProductName, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
				if (answer == DialogResult.Cancel)
					return false;
				if (answer == DialogResult.Yes && !SaveDocument(document))
					return false;
			}
			else if (!SaveDocument(document))
				return false;
		}
		OpenDocuments.Remove(document);
		ServiceManager.Windows?.CloseDocumentWindow(document);
		document.Dispose();
		return true;
	}

	public string GetFilter(FilterUsages usage) => GetFilter(usage, null);

	/// <summary>
	/// The filter of the usage with the first factory's own type in front, whatever usage its filter names.
	/// </summary>
	private string GetFilter(FilterUsages usage, DocumentFactory first)
	{
		var parts = new List<string>();
		foreach (var factory in factories.OrderBy(f => f != first))
		{
			var filters = Attribute.GetCustomAttributes(factory.GetType(), typeof(DocumentFactoryFilterAttribute)).Cast<DocumentFactoryFilterAttribute>().Where(f => (f.Usage & usage) != 0 || factory == first).ToList();
			if (factory == first && filters.Count == 0)
				filters.Add(new DocumentFactoryFilterAttribute());
			foreach (var filter in filters)
			{
				var text = filter.Resource?.GetProperty(filter.Name, System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic)?.GetValue(null) as string;
				parts.Add(text ?? string.Join(";", factory.Extensions.Select(e => "*." + e)) + "|" + string.Join(";", factory.Extensions.Select(e => "*." + e)));
			}
		}
		parts.Add("All files (*.*)|*.*");
		return string.Join("|", parts);
	}
}

public interface IWindowService
{
	/// <summary>
	/// Shows the document in a window of the document area and activates it.
	/// </summary>
	void CreateDocumentWindow(IDocument document);

	void CloseDocumentWindow(IDocument document);

	IDocument ActiveDocument { get; }

	void ShowToolWindow(string id);
}
