/*
 * Makes the shared IP4 address generator available for MySQL under its own Guid and attaches the
 * common IP4 option view and view model. The options pass unchanged to the base.
 */
using System.Runtime.InteropServices;
using Devart.DbForge.DataGeneration.Generators;
using Devart.DbForge.DataGeneration.Interfaces;
using Devart.DbForge.DataGeneration.Views;

namespace Devart.DbForge.DataGeneration.MySql.Generators;

[DgOptionView(typeof(IP4AddressGeneratorView), ViewModelType = typeof(IP4AddressOptionsViewModel))]
[Guid("74e63c04-ca1a-4c85-9df5-0ba35dde6444")]
public class MySqlIP4AddressGenerator : IP4AddressGenerator
{
    public MySqlIP4AddressGenerator(IGeneratorOptions options)
        : base(options)
    {
    }
}
