[assembly: Devart.Shell.Integration.LocalizableResources(typeof(Devart.DbForge.MySql.MySqlCompareSR))]
