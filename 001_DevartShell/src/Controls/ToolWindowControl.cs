using System.Windows.Forms;

namespace Devart.Shell.Controls;

/// <summary>
/// The content of a tool window; the shell docks it in a window captioned by its ToolWindow attribute.
/// </summary>
public class ToolWindowControl : UserControl
{
	public ToolWindowControl()
	{
		Dock = DockStyle.Fill;
	}
}
