/*
 * Formats data-comparison grid cell values for display, using the float and date-time formats from
 * the DataEditor option group. The constructor loads both formats and subscribes to OptionsChanged
 * to refresh them, and Dispose unsubscribes.
 */
using System;
using Devart.Shell;

namespace Devart.DbForge.Compare.UI.DataComparison.Controllers
{
	public class CompareGridValueFormatter : IDisposable
	{
		public CompareGridValueFormatter()
		{
			this.optionService = ServiceManager.Options;
			this.optionService.OptionsChanged += this.OnOptionsChanged;
			this.UpdateFormats(this.optionService);
		}

		public void Dispose()
		{
			if (this.optionService != null)
			{
				this.optionService.OptionsChanged -= this.OnOptionsChanged;
				this.optionService = null;
			}
		}

		/// <summary>
		/// Handles LOB streams, byte arrays, doubles, DBNull and DateTime; any other type returns
		/// null.
		/// </summary>
		public virtual string FormatCellValue(object value)
		{
			LobStream lobStream = value as LobStream;
			if (lobStream != null)
			{
				return lobStream.ToString();
			}
			if (value is byte[])
			{
				// Raw byte arrays show the fixed LobStream.DataString marker rather than their
				// content.
				return LobStream.DataString;
			}
			if (value is double)
			{
				return ((double)value).ToString(this.floatFormat);
			}
			if (value == DBNull.Value)
			{
				return DbNULLPreviewValue;
			}
			if (value is DateTime)
			{
				return ((DateTime)value).ToString(this.dateTimeFormat);
			}
			return null;
		}

		protected virtual void UpdateFormats(IOptionService optionService)
		{
			this.floatFormat = optionService.GetValue("DataEditor", "FloatFormat").ToString();
			this.dateTimeFormat = optionService.GetValue("DataEditor", "DateTimeEditFormat").ToString();
		}

		private void OnOptionsChanged(object sender, OptionsChangedEventArgs e)
		{
			// Changes to other option groups are ignored, since only DataEditor formats are cached
			// here.
			if (e.OptionGroupId == "DataEditor")
			{
				this.UpdateFormats(this.optionService);
			}
		}

		public const string DbNULLPreviewValue = "NULL";

		private IOptionService optionService;

		private string floatFormat;

		private string dateTimeFormat;
	}
}
