/*
 * Attribute holding two public flags, Exclude and ApplyToMembers, placeable on types, interfaces,
 * constructors, methods, properties, fields, events and delegates, and itself left out of code
 * coverage.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Devart.DbForge.ExecutionWarnings.MySql
{
    [ExcludeFromCodeCoverage]
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Interface | AttributeTargets.Delegate)]
    internal sealed class MemberOptionsAttribute : Attribute
    {
        public bool Exclude;

        public bool ApplyToMembers;
    }
}
