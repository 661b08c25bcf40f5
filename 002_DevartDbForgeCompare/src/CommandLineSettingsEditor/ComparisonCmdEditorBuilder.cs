/*
 * Drives the command-line settings editor for schema and data comparison. It builds the attribute
 * tree: compfile, source, target, compoptions, report, the schema-only filter, log, sync and
 * argfile at the top level, with syncoptions, syncfile, execute and errorcode nested under sync.
 * For each attribute key it supplies a display name, a value editor, an input flag, an enabled
 * status and a dependency check, all matched on the same key strings. InitializeModel installs a
 * ComparisonCmdEditorModel, and every other member casts its Parameters to
 * CompareCommandLineParameters. The execute and errorcode checks read AttributesToEnabledStatus,
 * so the syncfile status, and for errorcode also execute, must be recorded before those checks
 * run.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Devart.DbForge;
using Devart.DbForge.Compare.ConsoleMode;
using Devart.DbForge.UI.CommandLineSettingsEditor;
using Devart.DbForge.UI.CommandLineSettingsEditor.Models;
using Devart.Shell;

namespace Devart.DbForge.Compare.CommandLineSettingsEditor
{
	public class ComparisonCmdEditorBuilder : CmdEditorBuilder
	{
		public ComparisonCmdEditorBuilder(IIocContainer container, CompareCommandLineParameters parameters) : base(container, parameters)
		{
		}

		public override string MainAttributeName
		{
			get
			{
				// Only ComparisonType.Schema yields "schemacompare"; every other comparison type
				// falls back to "datacompare".
				if (((CompareCommandLineParameters)base.BuilderModel.Parameters).ComparisonType != ComparisonType.Schema)
				{
					return "datacompare";
				}
				return "schemacompare";
			}
		}

		/// <summary>
		/// Top-level attributes go into the returned list in a fixed sequence, while nested
		/// attributes are attached to their composite parent rather than to the list.
		/// </summary>
		protected override IList<CmdAttributeModel> BuildAttributesModel()
		{
			IList<CmdAttributeModel> list = new List<CmdAttributeModel>
			{
				base.GetAttributeModel("compfile", null, false, true),
				base.GetAttributeModel("source", null, false, true),
				base.GetAttributeModel("target", null, false, true)
			};
			// This hook lets a subclass insert extra connection attributes right after source and
			// target and before compoptions; here it adds nothing.
			this.BuildAdditionalConnectionAttributesModel(list);
			list.Add(base.GetAttributeModel("compoptions", null, false, true));
			list.Add(this.BuildReportAttributes());
			// The object filter attribute exists only for schema comparison, so data comparison
			// never offers it.
			if (((CompareCommandLineParameters)base.BuilderModel.Parameters).ComparisonType == ComparisonType.Schema)
			{
				list.Add(base.GetAttributeModel("filter", null, false, true));
			}
			list.Add(base.GetAttributeModel("log", null, false, true));
			// Passing true as the third argument is what these casts rely on to get a composite
			// model back; sync becomes the root of a three-level chain.
			CmdCompositeAttributeModel syncAttribute = (CmdCompositeAttributeModel)base.GetAttributeModel("sync", null, true, true);
			list.Add(syncAttribute);
			syncAttribute.Add(base.GetAttributeModel("syncoptions", syncAttribute, false, true));
			CmdCompositeAttributeModel syncFileAttribute = (CmdCompositeAttributeModel)base.GetAttributeModel("syncfile", syncAttribute, true, true);
			syncAttribute.Add(syncFileAttribute);
			// The parent of execute is syncfile, not sync, so the chain is sync > syncfile >
			// execute > errorcode.
			CmdCompositeAttributeModel executeAttribute = (CmdCompositeAttributeModel)base.GetAttributeModel("execute", syncFileAttribute, true, true);
			syncFileAttribute.Add(executeAttribute);
			executeAttribute.Add(base.GetAttributeModel("errorcode", executeAttribute, false, true));
			list.Add(base.GetAttributeModel("argfile", null, false, true));
			return list;
		}

		protected virtual void BuildAdditionalConnectionAttributesModel(IList<CmdAttributeModel> result)
		{
		}

		/// <summary>
		/// Builds the report composite with reportformat and includeobjects as children; subclasses
		/// may override it to supply a different report subtree.
		/// </summary>
		protected virtual CmdAttributeModel BuildReportAttributes()
		{
			CmdCompositeAttributeModel reportAttribute = (CmdCompositeAttributeModel)base.GetAttributeModel("report", null, true, true);
			reportAttribute.Add(base.GetAttributeModel("reportformat", reportAttribute, false, false));
			reportAttribute.Add(base.GetAttributeModel("includeobjects", reportAttribute, false, false));
			return reportAttribute;
		}

		/// <summary>
		/// Returns the rule that decides whether a key's dependencies are met; a null result means
		/// the key has no dependency rule.
		/// </summary>
		protected override AttributeDependencyChecker GetAttributeDependencyCheker(string attributeKey)
		{
			if (attributeKey == "compoptions" || attributeKey == "syncoptions")
			{
				return new AttributeDependencyChecker(delegate(BaseCommandLineParameters parameters)
				{
					CompareCommandLineParameters compareCommandLineParameters = parameters as CompareCommandLineParameters;
					// Both providers must have ServerInformation. Any null along either chain, or
					// parameters of another type, makes the result false instead of throwing.
					return compareCommandLineParameters?.SourceProvider?.ServerInformation != null && compareCommandLineParameters?.TargetProvider?.ServerInformation != null;
				});
			}
			if (attributeKey == "errorcode")
			{
				return new AttributeDependencyChecker(this.IsErrorCodeEnabled);
			}
			// Every key other than compoptions, syncoptions, errorcode and execute gets no
			// checker.
			if (!(attributeKey == "execute"))
			{
				return null;
			}
			return new AttributeDependencyChecker(this.IsExecuteEnabled);
		}

		protected override bool GetAttributeInputState(string attributeKey)
		{
			// Only these six file-path keys return true; all other keys, including ones known only
			// to the base class, return false.
			return attributeKey == "compfile" || attributeKey == "report" || attributeKey == "syncfile" || attributeKey == "log" || attributeKey == "filter" || attributeKey == "argfile";
		}

		/// <summary>
		/// Maps each known key to its caption in CompareRes, and passes unknown keys to the base
		/// implementation.
		/// </summary>
		protected override string GetAttributeName(string attributeKey)
		{
			if (!(attributeKey == "compfile"))
			{
				if (!(attributeKey == "compoptions"))
				{
					if (!(attributeKey == "report"))
					{
						if (!(attributeKey == "reportformat"))
						{
							if (!(attributeKey == "includeobjects"))
							{
								if (!(attributeKey == "source"))
								{
									if (!(attributeKey == "target"))
									{
										if (!(attributeKey == "sync"))
										{
											if (!(attributeKey == "syncfile"))
											{
												if (!(attributeKey == "syncoptions"))
												{
													if (!(attributeKey == "log"))
													{
														if (!(attributeKey == "filter"))
														{
															if (!(attributeKey == "argfile"))
															{
																if (!(attributeKey == "errorcode"))
																{
																	if (!(attributeKey == "execute"))
																	{
																		return base.GetAttributeName(attributeKey);
																	}
																	return CompareRes.ComparisonCommandLineSettingsEditor_Execute;
																}
																else
																{
																	return CompareRes.ComparisonCommandLineSettingsEditor_ErrorCode;
																}
															}
															else
															{
																return CompareRes.ComparisonCommandLineSettingsEditor_ArgumentsFile;
															}
														}
														else
														{
															return CompareRes.ComparisonCommandLineSettingsEditor_ObjectsFilter;
														}
													}
													else
													{
														return CompareRes.ComparisonCommandLineSettingsEditor_LogFile;
													}
												}
												else
												{
													return CompareRes.ComparisonCommandLineSettingsEditor_SynchronizationOptions;
												}
											}
											else
											{
												return CompareRes.ComparisonCommandLineSettingsEditor_SynchronizationFile;
											}
										}
										else
										{
											return CompareRes.ComparisonCommandLineSettingsEditor_Synchronization;
										}
									}
									else
									{
										return CompareRes.ComparisonCommandLineSettingsEditor_Target;
									}
								}
								else
								{
									return CompareRes.ComparisonCommandLineSettingsEditor_Source;
								}
							}
							else
							{
								return CompareRes.ComparisonCommandLineSettingsEditor_ReportIncludeObjects;
							}
						}
						else
						{
							return CompareRes.ComparisonCommandLineSettingsEditor_ReportFormat;
						}
					}
					else
					{
						return CompareRes.ComparisonCommandLineSettingsEditor_Report;
					}
				}
				else
				{
					return CompareRes.ComparisonCommandLineSettingsEditor_ComparisonOptions;
				}
			}
			else
			{
				return CompareRes.ComparisonCommandLineSettingsEditor_ComparisonProject;
			}
		}

		/// <summary>
		/// Chooses the editor per key. File, connection and options keys get a button-edit backed
		/// by a dialog converter, reportformat and includeobjects get an enumerable picker, and
		/// sync, execute and errorcode get null because they have no value.
		/// </summary>
		protected override CmdAttributeValueModel GetAttributeValueModel(string attributeKey)
		{
			if (attributeKey != null)
			{
				if (attributeKey == "compfile")
				{
					return new CmdAttributeButtonEditValueModel(base.BuilderModel, new CompareProjectFileAttributeDialogValueConverter());
				}
				if (attributeKey == "compoptions")
				{
					return new CmdAttributeButtonEditValueModel(base.BuilderModel, new OptionsAttributeDialogValueConverter(true));
				}
				if (attributeKey == "report")
				{
					return new CmdAttributeButtonEditValueModel(base.BuilderModel, new ReportFileAttributeDialogValueConverter());
				}
				if (attributeKey == "reportformat")
				{
					return new CmdAttributeEnumerableValueModel(base.BuilderModel, new ReportTypeAttributeEnumerableValueConverter());
				}
				if (attributeKey == "includeobjects")
				{
					return new CmdAttributeEnumerableValueModel(base.BuilderModel, new ReportIncludeObjectsAttributeEnumerableValueConverter());
				}
				if (attributeKey == "source")
				{
					// Source and target share one converter class; the boolean picks the side,
					// true for source and false for target.
					return new CmdAttributeButtonEditValueModel(base.BuilderModel, new DestinationAttributeDialogValueConverter(true));
				}
				if (attributeKey == "target")
				{
					return new CmdAttributeButtonEditValueModel(base.BuilderModel, new DestinationAttributeDialogValueConverter(false));
				}
				if (attributeKey == "syncfile")
				{
					// The lambda names the parameters property the save dialog reads and writes,
					// here SyncFile, with the SQL file filter.
					return new CmdAttributeButtonEditValueModel(base.BuilderModel, new SaveFileDialogValueConverter<CompareCommandLineParameters>((CompareCommandLineParameters p) => p.SyncFile, DbStringsRes.SqlFileFilter));
				}
				if (attributeKey == "syncoptions")
				{
					return new CmdAttributeButtonEditValueModel(base.BuilderModel, new OptionsAttributeDialogValueConverter(false));
				}
				if (attributeKey == "log")
				{
					return new CmdAttributeButtonEditValueModel(base.BuilderModel, new SaveFileDialogValueConverter<CompareCommandLineParameters>((CompareCommandLineParameters p) => p.LogFile, GlossaryRes.LogFileFilter));
				}
				if (attributeKey == "filter")
				{
					return new CmdAttributeButtonEditValueModel(base.BuilderModel, new OpenFileDialogValueConverter<CompareCommandLineParameters>((CompareCommandLineParameters p) => p.ObjectFilterFile, CompareSR.ScfltFileFilter));
				}
				if (attributeKey == "argfile")
				{
					return new CmdAttributeButtonEditValueModel(base.BuilderModel, new ArgumentsFileAttributeDialogValueConverter());
				}
			}
			return null;
		}

		protected override void InitializeModel(BaseCommandLineParameters parameters)
		{
			// The cast throws if the parameters are not CompareCommandLineParameters, which every
			// other member of this class assumes.
			base.BuilderModel = new ComparisonCmdEditorModel(base.Container, (CompareCommandLineParameters)parameters);
		}

		/// <summary>
		/// For most file keys, the attribute counts as enabled once its path property is non-empty.
		/// </summary>
		protected override bool GetAttributeEnabledStatus(string attributeKey)
		{
			CompareCommandLineParameters compareCommandLineParameters = (CompareCommandLineParameters)base.BuilderModel.Parameters;
			bool result;
			switch (attributeKey)
			{
			case "compfile":
				result = !string.IsNullOrEmpty(compareCommandLineParameters.CompFile);
				break;
			case "compoptions":
			case "syncoptions":
			{
				// This throwaway copy carries only the options and providers, with
				// NeedAssemblyName off, so the generated text reflects nothing but the option
				// settings.
				CompareCommandLineParameters optionParameters = new CompareCommandLineParameters
				{
					ComparisonType = compareCommandLineParameters.ComparisonType,
					DefaultComparisonOptions = compareCommandLineParameters.DefaultComparisonOptions,
					DefaultSynchronizationOptions = compareCommandLineParameters.DefaultSynchronizationOptions,
					ComparisonOptions = compareCommandLineParameters.ComparisonOptions,
					SynchronizationOptions = compareCommandLineParameters.SynchronizationOptions,
					SourceProvider = compareCommandLineParameters.SourceProvider,
					TargetProvider = compareCommandLineParameters.TargetProvider,
					NeedAssemblyName = false
				};
				// Generates command-line text for this single key, turns newlines into spaces and
				// trims. The attribute is enabled only if something non-blank remains; output of
				// just a newline becomes empty and leaves it disabled.
				result = !string.IsNullOrEmpty(base.BuilderModel.Container.Resolve<CompareCommandLineGenerator>(new object[]
				{
					base.BuilderModel.Container,
					optionParameters
				}).GetCommandLineText(new List<string>
				{
					attributeKey
				}).Replace(Environment.NewLine, " ").Trim());
				break;
			}
			case "report":
				result = !string.IsNullOrEmpty(compareCommandLineParameters.ReportFile);
				break;
			case "reportformat":
			case "includeobjects":
				result = true;
				break;
			case "source":
				// Source and target are enabled only while no comparison project file is set and
				// the matching provider exists, so setting CompFile disables both.
				result = (string.IsNullOrEmpty(compareCommandLineParameters.CompFile) && compareCommandLineParameters.SourceProvider != null);
				break;
			case "target":
				result = (string.IsNullOrEmpty(compareCommandLineParameters.CompFile) && compareCommandLineParameters.TargetProvider != null);
				break;
			case "syncfile":
				result = !string.IsNullOrEmpty(compareCommandLineParameters.SyncFile);
				break;
			case "log":
				result = !string.IsNullOrEmpty(compareCommandLineParameters.LogFile);
				break;
			case "sync":
				// Sync is always enabled, whatever the synchronization type.
				result = true;
				break;
			case "filter":
				result = !string.IsNullOrEmpty(compareCommandLineParameters.ObjectFilterFile);
				break;
			case "argfile":
				result = !string.IsNullOrEmpty(compareCommandLineParameters.ArgFile);
				break;
			default:
				result = base.GetAttributeEnabledStatus(attributeKey);
				break;
			}
			return result;
		}

		/// <summary>
		/// A missing syncfile or execute entry counts as disabled, so errorcode needs a sync file
		/// path plus both of those attributes enabled.
		/// </summary>
		private bool IsErrorCodeEnabled(BaseCommandLineParameters parameters)
		{
			return !string.IsNullOrEmpty((parameters as CompareCommandLineParameters).SyncFile) && base.BuilderModel.AttributesToEnabledStatus.ContainsKey("syncfile") && base.BuilderModel.AttributesToEnabledStatus["syncfile"] && base.BuilderModel.AttributesToEnabledStatus.ContainsKey("execute") && base.BuilderModel.AttributesToEnabledStatus["execute"];
		}

		private bool IsExecuteEnabled(BaseCommandLineParameters parameters)
		{
			// The syncfile entry is read without a ContainsKey check, so it must already be in
			// AttributesToEnabledStatus when this runs.
			return !string.IsNullOrEmpty((parameters as CompareCommandLineParameters).SyncFile) && base.BuilderModel.AttributesToEnabledStatus["syncfile"];
		}
	}
}
