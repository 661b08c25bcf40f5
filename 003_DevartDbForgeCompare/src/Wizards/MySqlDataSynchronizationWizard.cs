/*
 * MySQL data synchronization wizard. It uses the shared output page and the MySQL options page,
 * and allows command-line saving when the DataComparerCommandLine feature is available.
 * SaveAsCommandLine resolves a new synchronization from the container and initializes it from the
 * current one's comparison result, options and providers. It then builds a command-line parameter
 * set and shows it in a modal settings editor.
 */
using System;
using Devart.Shell;
using Devart.DbForge.Compare.Wizards;
using Devart.DbForge.Compare.UI.MySql;
using Devart.DbForge.Compare.Data.Synchronization;
using Devart.DbForge.Compare.ConsoleMode;
using Devart.DbForge.Compare;
using Devart.DbForge.UI;
using Devart.DbForge.Utils;
using Devart.DbForge.Compare.CommandLineSettingsEditor;
using Devart.DbForge.UI.CommandLineSettingsEditor;
using Devart.DbForge;
using DevExpress.XtraEditors;

namespace Devart.DbForge.Compare.Wizards
{
	public class MySqlDataSynchronizationWizard : DataSynchronizationWizard
	{
		public MySqlDataSynchronizationWizard(IIocContainer container) : base(container)
		{
		}

		protected override bool AllowSaveToCommandLine
		{
			get
			{
				return ServiceManager.Features.IsAvailable("DataComparerCommandLine");
			}
		}

		protected override Type OutputPage
		{
			get
			{
				return typeof(DataSynchronizationOutputPage);
			}
		}

		protected override Type OptionsPage
		{
			get
			{
				return typeof(MySqlDataSynchronizationOptionsPage);
			}
		}

		/// <summary>
		/// Both the resolved object and databaseSynchronization must be DataSynchronization
		/// instances, and the resolved one must also be an IStorageSynchronization. Default
		/// comparison and synchronization options, and CompFile, are set only when the wizard came
		/// from a saved document; otherwise they are null. SyncFile is null for Execute, and
		/// otherwise the chosen file name. When that name is null or empty, the default path is
		/// used, so a non-Execute type with an empty name yields DefaultSynchronizationFilePath.
		/// </summary>
		public override void SaveAsCommandLine()
		{
			global::Devart.DbForge.Compare.IDataSynchronization synchronization = base.Container.Resolve<global::Devart.DbForge.Compare.IDataSynchronization>();
			((DataSynchronization)synchronization).Initialize(((DataSynchronization)databaseSynchronization).ComparisonResult, databaseSynchronization.Options, databaseSynchronization.SourceProvider, databaseSynchronization.TargetProvider);
			((IStorageSynchronization)synchronization).DocumentBaseName = databaseSynchronization.DocumentBaseName;
			ComparisonReportFormatHelper comparisonReportFormatHelper = base.Container.Resolve<ComparisonReportFormatHelper>();
			comparisonReportFormatHelper.Initialize(ComparisonType.DataComparison);
			SynchronizeType synchronizeType = base.Options.GetValue<SynchronizeType>("SynchronizeType");
			string synchronizationFileName = base.Options.GetValue<string>("SynchronizationFileName");
			CompareCommandLineParameters compareCommandLineParameters = new CompareCommandLineParameters
			{
				ComparisonType = ComparisonType.DataComparison,
				DefaultComparisonOptions = (base.FromSavedDocument ? ((ComparisonOptionsContainer)synchronization.Options).ComparisonOptions : null),
				DefaultSynchronizationOptions = (base.FromSavedDocument ? ((ComparisonOptionsContainer)synchronization.Options).SynchronizationOptions : null),
				ComparisonOptions = ((ComparisonOptionsContainer)base.Options).ComparisonOptions,
				SynchronizationOptions = ((ComparisonOptionsContainer)base.Options).SynchronizationOptions,
				SyncFile = ((synchronizeType != SynchronizeType.Execute) ? ((!string.IsNullOrEmpty(synchronizationFileName)) ? synchronizationFileName : base.DefaultSynchronizationFilePath) : null),
				SynchronizeType = synchronizeType,
				CompFile = (base.FromSavedDocument ? base.SavedDocumentFilePath : null),
				ReportOptionGroup = comparisonReportFormatHelper.OptionGroup,
				SourceProvider = databaseSynchronization.SourceProvider,
				TargetProvider = databaseSynchronization.TargetProvider
			};
			// The editor is shown modally over the wizard window and disposed when it closes.
			using (CmdSettingsEditorForm cmdSettingsEditorForm = new CmdSettingsEditorForm(new ComparisonCmdEditorBuilder(base.Container, compareCommandLineParameters).EditorModel, 1831, UISR.DataComparison))
			{
				cmdSettingsEditorForm.ShowDialog(base.Window);
			}
		}
	}
}
