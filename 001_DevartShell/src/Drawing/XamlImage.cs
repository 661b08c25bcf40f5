/*
 * Turns XAML markup into a bitmap by walking its XElement tree with GDI+. Load sizes the bitmap
 * from the requested box times the DPI factors. It then scales the Graphics so that the root's
 * Width and Height fill the bitmap, and Draw recurses through the elements, each under its own
 * saved transform. Colors come from ParseColor and Path geometry from ParsePath, so the scale set
 * in Load applies to every shape.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace Devart.Windows.Forms.Drawing;

/// <summary>
/// Draws a XAML drawing with GDI+: Canvas, Rectangle, Ellipse, Path (M L H V C Q Z data) and
/// TextBlock, with named or #AARRGGBB brushes.
/// </summary>
public static class XamlImage
{
	private static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

	/// <summary>
	/// Draws the markup scaled into a width × height box, both multiplied by the DPI factors.
	/// </summary>
	public static Image Load(string xaml, double width, double height, double dpiX, double dpiY)
	{
		var root = XElement.Parse(xaml);
		var size = GetSize(root);
		// Pixel size is the box times the DPI factor, rounded and at least 1: width 16 with dpiX
		// 1.25 gives 20 pixels, and a zero width still gives 1.
		var bitmap = new Bitmap(Math.Max(1, (int)Math.Round(width * dpiX)), Math.Max(1, (int)Math.Round(height * dpiY)));
		using (var g = Graphics.FromImage(bitmap))
		{
			g.SmoothingMode = SmoothingMode.AntiAlias;
			// Maps the root's coordinate space onto the bitmap: a root 32 wide drawn into 20
			// pixels is scaled by 0.625.
			g.ScaleTransform((float)(width * dpiX / size.Width), (float)(height * dpiY / size.Height));
			Draw(g, root);
		}
		return bitmap;
	}

	/// <summary>
	/// Draws the markup at its own size multiplied by the DPI factors.
	/// </summary>
	public static Image Load(string xaml, double dpiX, double dpiY)
	{
		var size = GetSize(XElement.Parse(xaml));
		return Load(xaml, size.Width, size.Height, dpiX, dpiY);
	}

	private static SizeF GetSize(XElement root)
	{
		// A root without a readable Width or Height counts as 100.
		return new SizeF(Number(root, "Width", 100), Number(root, "Height", 100));
	}

	private static float Number(XElement e, string name, float fallback = 0)
	{
		// Matches on the local name only, so namespaced attributes and dotted ones such as
		// Canvas.Left are found.
		var attribute = e.Attributes().FirstOrDefault(a => a.Name.LocalName == name);
		return attribute != null && float.TryParse(attribute.Value, NumberStyles.Float, Invariant, out var value) ? value : fallback;
	}

	private static string Text(XElement e, string name)
	{
		return e.Attributes().FirstOrDefault(a => a.Name.LocalName == name)?.Value;
	}

	internal static Color ParseColor(string value)
	{
		if (value.StartsWith("#"))
		{
			var hex = value.Substring(1);
			// "#RRGGBB" becomes opaque: "#ff0000" is read as ffff0000, which is full-alpha red;
			// eight digits keep their own alpha.
			if (hex.Length == 6)
				hex = "ff" + hex;
			return Color.FromArgb(int.Parse(hex, NumberStyles.HexNumber, Invariant));
		}
		return Color.FromName(value);
	}

	private static void Draw(Graphics g, XElement element)
	{
		var state = g.Save();
		// The offset lives inside the saved state, so a child's Canvas.Left adds to its parent's
		// and is undone by the Restore below.
		g.TranslateTransform(Number(element, "Canvas.Left"), Number(element, "Canvas.Top"));
		var fill = Text(element, "Fill") ?? Text(element, "Foreground") ?? Text(element, "Background");
		var stroke = Text(element, "Stroke");
		using (var brush = fill != null ? new SolidBrush(ParseColor(fill)) : null)
		using (var pen = stroke != null ? new Pen(ParseColor(stroke), Number(element, "StrokeThickness", 1)) : null)
		{
			var bounds = new RectangleF(0, 0, Number(element, "Width"), Number(element, "Height"));
			switch (element.Name.LocalName)
			{
				case "Canvas":
				case "Viewbox":
				case "Grid":
					// Only nested containers paint their background; the root's is never filled.
					if (brush != null && element.Parent != null)
						g.FillRectangle(brush, bounds);
					break;
				case "Rectangle":
					if (brush != null) g.FillRectangle(brush, bounds);
					if (pen != null) g.DrawRectangle(pen, bounds.X, bounds.Y, bounds.Width, bounds.Height);
					break;
				case "Ellipse":
					if (brush != null) g.FillEllipse(brush, bounds);
					if (pen != null) g.DrawEllipse(pen, bounds);
					break;
				case "Path":
					using (var path = ParsePath(Text(element, "Data") ?? string.Empty))
					{
						if (brush != null) g.FillPath(brush, path);
						if (pen != null) g.DrawPath(pen, path);
					}
					break;
				case "TextBlock":
					var style = string.Equals(Text(element, "FontWeight"), "Bold", StringComparison.OrdinalIgnoreCase) ? FontStyle.Bold : FontStyle.Regular;
					using (var font = new Font(Text(element, "FontFamily") ?? "Arial", Number(element, "FontSize", 12), style, GraphicsUnit.Pixel))
					using (var textBrush = brush == null ? new SolidBrush(Color.Black) : null)
						g.DrawString(Text(element, "Text") ?? element.Value, font, brush ?? textBrush, 0, 0);
					break;
			}
		}
		// Property elements such as Path.Data have a dot in their name and are not drawn.
		foreach (var child in element.Elements().Where(c => !c.Name.LocalName.Contains(".")))
			Draw(g, child);
		g.Restore(state);
	}

	/// <summary>
	/// Reads the path mini-language: absolute and relative M, L, H, V, C, Q and Z.
	/// </summary>
	internal static GraphicsPath ParsePath(string data)
	{
		var path = new GraphicsPath();
		// Tokens are command letters and signed numbers; commas and spaces match nothing and so
		// only separate them: "M0,0 L10,5" gives M, 0, 0, L, 10, 5.
		var tokens = Regex.Matches(data, @"[MLHVCQZmlhvcqzF]|-?(\d+\.?\d*|\.\d+)([eE]-?\d+)?").Cast<Match>().Select(m => m.Value).ToList();
		var current = new PointF();
		var start = new PointF();
		// Data that starts with numbers is read as a move.
		var command = 'M';
		var i = 0;
		float Next() => float.Parse(tokens[i++], Invariant);
		while (i < tokens.Count)
		{
			// Without a new letter, the previous command repeats on the next numbers.
			if (char.IsLetter(tokens[i][0]))
				command = tokens[i++][0];
			var relative = char.IsLower(command);
			PointF Point()
			{
				var x = Next();
				var y = Next();
				return relative ? new PointF(current.X + x, current.Y + y) : new PointF(x, y);
			}
			switch (char.ToUpper(command))
			{
				case 'F':
					// Skips the fill-rule number after F; the rule is not applied to the path.
					i++;
					break;
				case 'M':
					current = start = Point();
					path.StartFigure();
					// Further pairs after a move are lines of the same relativity, so "m1,1 2,2"
					// moves to (1,1) and draws to (3,3).
					command = relative ? 'l' : 'L';
					break;
				case 'L':
					var to = Point();
					path.AddLine(current, to);
					current = to;
					break;
				case 'H':
					var h = new PointF(relative ? current.X + Next() : Next(), current.Y);
					path.AddLine(current, h);
					current = h;
					break;
				case 'V':
					var v = new PointF(current.X, relative ? current.Y + Next() : Next());
					path.AddLine(current, v);
					current = v;
					break;
				case 'C':
					var c1 = Point();
					var c2 = Point();
					var end = Point();
					path.AddBezier(current, c1, c2, end);
					current = end;
					break;
				case 'Q':
					var q = Point();
					var qEnd = Point();
					// The quadratic curve becomes a cubic whose control points lie two thirds of
					// the way toward q: from (0,0) with q (3,0) and end (3,3), they are (2,0) and
					// (3,1).
					path.AddBezier(current, new PointF(current.X + 2f / 3 * (q.X - current.X), current.Y + 2f / 3 * (q.Y - current.Y)),
						new PointF(qEnd.X + 2f / 3 * (q.X - qEnd.X), qEnd.Y + 2f / 3 * (q.Y - qEnd.Y)), qEnd);
					current = qEnd;
					break;
				case 'Z':
					path.CloseFigure();
					// Later relative commands count from the figure's start.
					current = start;
					break;
				default:
					i++;
					break;
			}
		}
		return path;
	}
}
