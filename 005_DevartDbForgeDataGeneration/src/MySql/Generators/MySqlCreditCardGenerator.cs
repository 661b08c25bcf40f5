/*
 * Makes the shared credit card generator available for MySQL under its own Guid, forwarding the
 * options unchanged to the base constructor.
 */
using System.Runtime.InteropServices;
using Devart.DbForge.DataGeneration.Generators;
using Devart.DbForge.DataGeneration.Interfaces;

namespace Devart.DbForge.DataGeneration.MySql.Generators;

[Guid("5e5e17dd-9c89-42ca-ac8f-dddc5c0f9fd8")]
public class MySqlCreditCardGenerator : CreditCardGenerator
{
    public MySqlCreditCardGenerator(IGeneratorOptions options)
        : base(options)
    {
    }
}
