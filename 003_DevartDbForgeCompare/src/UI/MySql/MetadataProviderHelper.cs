/*
 * Builds MySQL scripts-folder and source-control metadata providers from a wizard destination's
 * properties, and copies settings between a destination and its provider in either direction. Both
 * create methods resolve the comparison service from the MySQL provider container and build the
 * provider on that service's container. They then initialize it from the destination. The
 * source-control path runs the scripts-folder initialization first and then adds the repository
 * and revision. UpdateDestination pushes server version, server type and collation from a provider
 * to a destination. UpdateScriptsFolderProvider pulls them the other way, so the two can be kept
 * in step whichever one changed.
 */
using System;
using Devart.DbForge.Common.MySql;
using Devart.DbForge.Common.MySql.Constants;
using Devart.DbForge.Compare;
using Devart.DbForge.Controls;
using Devart.DbForge.VersionControl;
using Devart.Shell;

namespace Devart.DbForge.Compare.UI.MySql
{
    internal static class MetadataProviderHelper
    {
        /// <summary>
        /// The provider is filled from the destination before it is returned, so callers get a
        /// ready-to-use instance.
        /// </summary>
        public static IMetadataProvider CreateScriptsFolderProvider(IDestination destination)
        {
            MySqlScriptsFolderMetadataProvider provider = new MySqlScriptsFolderMetadataProvider(ServiceManager.GetContainer(Constants.MySqlProviderId).Resolve<IComparisonService>().Container);
            InitializeScriptsFolderProvider(provider, destination);

            return provider;
        }

        /// <summary>
        /// Works like CreateScriptsFolderProvider, but its initialization also reads the repository
        /// info and revision id from the destination.
        /// </summary>
        public static IMetadataProvider CreateSourceControlProvider(IDestination destination)
        {
            global::Devart.DbForge.Compare.MySql.MySqlSourceControlMetadataProvider provider = new global::Devart.DbForge.Compare.MySql.MySqlSourceControlMetadataProvider(ServiceManager.GetContainer(Constants.MySqlProviderId).Resolve<IComparisonService>().Container);
            InitializeSourceControlProvider(provider, destination);

            return provider;
        }

        /// <summary>
        /// FolderPath is written only for scripts-folder providers, so a source-control provider
        /// leaves the destination's folder property as it was. Server version and collation are
        /// written for every provider. new Version throws if the extracted version string does not
        /// parse.
        /// </summary>
        public static void UpdateDestination(IDestination destination, IMySqlScriptsFolderMetadataProvider provider)
        {
            // Only the leading "x.y.z" of a raw server version (e.g. "10.11.6-MariaDB-…") is parsed.
            MySqlServerVersion serverVersion = new MySqlServerVersion(new Version(MySqlCommonUtils.GetServerVersionString(provider.ServerVersion)), provider.ServerType);
            if (provider.Type == StorageTypes.ScriptsFolder)
            {
                destination.SetProperty(DestinationProperty.FolderPath, provider.FolderPath);
            }

            destination.SetProperty(DestinationProperty.ServerVersion, serverVersion);
            destination.SetProperty(DestinationProperty.Collation, provider.Collation);
        }

        /// <summary>
        /// For scripts-folder and source-control destinations, the ServerVersion property holds a
        /// MySqlServerVersion object, so type and version are read from it. For any other
        /// destination, that property is turned into a string and trimmed to its version part, and
        /// the type comes from the separate ServerType property. Collation must not be null,
        /// because ToString is called on it.
        /// </summary>
        public static void UpdateScriptsFolderProvider(IMySqlScriptsFolderMetadataProvider provider, IDestination destination)
        {
            provider.Collation = destination.GetProperty(DestinationProperty.Collation).ToString();
            StorageTypes type = destination.Type;
            if (type == StorageTypes.ScriptsFolder || type == StorageTypes.SourceControl)
            {
                MySqlServerVersion serverVersion = (MySqlServerVersion)destination.GetProperty(DestinationProperty.ServerVersion);
                provider.ServerType = serverVersion.ServerType;
                provider.ServerVersion = serverVersion.Value.ToString();
                return;
            }

            provider.ServerVersion = MySqlCommonUtils.GetServerVersionString(destination.GetProperty(DestinationProperty.ServerVersion).ToString());
            provider.ServerType = (MySqlServerType)destination.GetProperty(DestinationProperty.ServerType);
        }

        /// <summary>
        /// The scripts-folder setup runs first, so the shared fields are set before the repository
        /// and revision are added.
        /// </summary>
        private static void InitializeSourceControlProvider(global::Devart.DbForge.Compare.MySql.MySqlSourceControlMetadataProvider provider, IDestination destination)
        {
            InitializeScriptsFolderProvider(provider, destination);
            provider.RepositoryInfo = (IRepositoryInfo)destination.GetProperty(DestinationProperty.RepositoryInfo);
            provider.RevisionId = (string)destination.GetProperty(DestinationProperty.RevisionId);
        }

        /// <summary>
        /// ServerVersion must hold a MySqlServerVersion; its Value is stored as a string.
        /// FolderPath and SchemaName are read only when the destination supports them, and either
        /// can end up null.
        /// </summary>
        private static void InitializeScriptsFolderProvider(IMySqlScriptsFolderMetadataProvider provider, IDestination destination)
        {
            MySqlServerVersion serverVersion = (MySqlServerVersion)destination.GetProperty(DestinationProperty.ServerVersion);
            if (destination.IsPropertySupported(DestinationProperty.FolderPath))
            {
                provider.FolderPath = destination.GetProperty(DestinationProperty.FolderPath)?.ToString();
            }

            provider.ServerVersion = serverVersion.Value.ToString();
            provider.ServerType = serverVersion.ServerType;
            provider.Collation = destination.GetProperty(DestinationProperty.Collation).ToString();
            if (destination.IsPropertySupported(DestinationProperty.SchemaName))
            {
                provider.SchemaName = destination.GetProperty(DestinationProperty.SchemaName)?.ToString();
            }

            // When the destination's Metadata is a scripts-folder provider, its
            // SupportsConnectEngine and SqlMode server properties are copied to the new provider.
            // Otherwise the new provider keeps its own values.
            IScriptFolderMetadataProvider sourceProvider = destination.GetProperty(DestinationProperty.Metadata) as IScriptFolderMetadataProvider;
            if (sourceProvider != null)
            {
                ((IPropertyProvider)provider.ServerInformation).SetProperty("SupportsConnectEngine", sourceProvider.ServerInformation.GetProperty("SupportsConnectEngine"));
                ((IPropertyProvider)provider.ServerInformation).SetProperty("SqlMode", sourceProvider.ServerInformation.GetProperty("SqlMode"));
            }
        }
    }
}
