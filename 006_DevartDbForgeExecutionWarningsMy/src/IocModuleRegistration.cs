/*
 * Registers this module's MySQL services for the ExecutionListener feature: the transaction
 * service through RegisterSingletone and the warnings parser through plain Register, each under
 * its interface.
 */
using Devart.DbForge.ExecutionWarnings.MySql.Services;
using Devart.Shell;
using Devart.DbForge.ExecutionListener.Interfaces;


namespace Devart.DbForge.ExecutionWarnings.MySql
{
    [IocRegistration(Feature = "ExecutionListener")]
    class IocModuleRegistration : IIocModuleRegistration
    {
        public void Register(IIocContainerBuilder builder)
        {
            builder.RegisterSingletone<MySqlExecutionTransactionService, IExecutionTransactionService>();
            builder.Register<MySqlExecutionWarningsParser, IExecutionWarningsParser>();
        }
    }
}
