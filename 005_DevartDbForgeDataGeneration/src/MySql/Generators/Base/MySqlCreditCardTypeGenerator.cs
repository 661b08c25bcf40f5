/*
 * Makes the shared credit card type generator available for MySQL under its own Guid, passing the
 * options unchanged to the base constructor.
 */
using System.Runtime.InteropServices;
using Devart.DbForge.DataGeneration.Generators;
using Devart.DbForge.DataGeneration.Interfaces;

namespace Devart.DbForge.DataGeneration.MySql.Generators.Base;

[Guid("fea3c7a4-7fcc-4740-bf70-789041944889")]
public class MySqlCreditCardTypeGenerator : CreditCardTypeGenerator
{
    public MySqlCreditCardTypeGenerator(IGeneratorOptions options)
        : base(options)
    {
    }
}
