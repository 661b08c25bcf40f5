/*
 * Provides the shell's small default services: an analytics log, a set of named features, message
 * boxes, a fixed colour table and a typed event aggregator. The aggregator creates one event
 * object per event type on first request. Each event calls its subscribers in subscription order,
 * on the thread that publishes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace Devart.Shell;

public interface IAnalyticsService
{
	void Track(string eventName, object properties);
}

/// <summary>
/// Writes each tracked event to the trace log; nothing leaves the machine.
/// </summary>
public class AnalyticsService : IAnalyticsService
{
	/// <summary>
	/// Grows with every Track call and is never cleared here.
	/// </summary>
	public IList<string> Tracked { get; } = new List<string>();

	public void Track(string eventName, object properties)
	{
		// properties is turned into text by string concatenation, so a null gives the event name
		// followed by a trailing space.
		var line = eventName + " " + properties;
		Tracked.Add(line);
		System.Diagnostics.Trace.WriteLine(line, "Analytics");
	}
}

public interface IFeatureService
{
	bool IsAvailable(string feature);
}

public class FeatureService : IFeatureService
{
	/// <summary>
	/// The comparer is case-insensitive, so "Compare" and "compare" are the same feature.
	/// </summary>
	private readonly HashSet<string> features = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

	public FeatureService(params string[] available)
	{
		foreach (var feature in available)
			features.Add(feature);
	}

	/// <summary>
	/// A null or empty feature name stands for no feature requirement.
	/// </summary>
	public bool IsAvailable(string feature) => string.IsNullOrEmpty(feature) || features.Contains(feature);

	/// <summary>
	/// Removing a name that is absent does nothing, and adding one twice still keeps a single
	/// entry.
	/// </summary>
	public void SetAvailable(string feature, bool available)
	{
		if (available)
			features.Add(feature);
		else
			features.Remove(feature);
	}
}

public interface IMessageService
{
	bool AskQuestion(IWin32Window owner, string text);

	void ShowError(IWin32Window owner, string text);

	void ShowMessage(IWin32Window owner, string text);
}

public class MessageService : IMessageService
{
	public bool AskQuestion(IWin32Window owner, string text)
	{
		return MessageBox.Show(owner, text, Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
	}

	public void ShowError(IWin32Window owner, string text)
	{
		MessageBox.Show(owner, text, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
	}

	public void ShowMessage(IWin32Window owner, string text)
	{
		MessageBox.Show(owner, text, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
	}
}

public interface IShell
{
	CultureInfo Culture { get; }

	IWin32Window MainWindow { get; }
}

public enum SkinColors
{
	TextHyperlink,
	TextBoxPopupContent,
	TestPopupContent,
	Color_BrandGreen,
	Color_BrandRed,
	HyperLink,
	Color_BrandOrange
}

public interface IVisualStyle
{
	Color GetColor(SkinColors color);
}

public class VisualStyle : IVisualStyle
{
	public Color GetColor(SkinColors color)
	{
		// Members share colours in pairs. Any member not listed, such as Color_BrandGreen, falls
		// through to the default.
		switch (color)
		{
			case SkinColors.TextHyperlink:
			case SkinColors.HyperLink:
				return Color.FromArgb(0x0, 0x95, 0xd7);
			case SkinColors.TextBoxPopupContent:
			case SkinColors.Color_BrandOrange:
				return Color.FromArgb(224, 76, 6);
			case SkinColors.TestPopupContent:
			case SkinColors.Color_BrandRed:
				return Color.FromArgb(189, 30, 45);
			default:
				return Color.FromArgb(56, 138, 52);
		}
	}
}

public abstract class EventBase
{
}

/// <summary>
/// An event of the shell's event aggregator; subscribers are called in the order they subscribed.
/// </summary>
public class ShellEvent<TArgs> : EventBase
{
	private readonly List<Action<TArgs>> subscribers = new List<Action<TArgs>>();

	public void Subscribe(Action<TArgs> action) => subscribers.Add(action);

	/// <summary>
	/// List.Remove drops only the first equal delegate, so an action subscribed twice must be
	/// unsubscribed twice.
	/// </summary>
	public void Unsubscribe(Action<TArgs> action) => subscribers.Remove(action);

	public void Publish(TArgs args)
	{
		// Thanks to the snapshot, a subscriber can subscribe or unsubscribe during Publish without
		// breaking the loop. Such a change takes effect from the next Publish.
		foreach (var subscriber in subscribers.ToArray())
			subscriber(args);
	}
}

public interface IEventAggregator
{
	TEvent GetEvent<TEvent>() where TEvent : EventBase, new();
}

public class EventAggregator : IEventAggregator
{
	private readonly Dictionary<Type, EventBase> events = new Dictionary<Type, EventBase>();

	public TEvent GetEvent<TEvent>() where TEvent : EventBase, new()
	{
		// The first request for a type creates the event, and later requests return the same
		// instance, so publishers and subscribers meet on one object.
		if (!events.TryGetValue(typeof(TEvent), out var e))
			events[typeof(TEvent)] = e = new TEvent();
		return (TEvent)e;
	}
}
