/*
 * Declares an attribute, excluded from code coverage, that can be placed on types and most member
 * kinds and carries two settable flags, Exclude and ApplyToMembers.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace CodeMarkers
{
	[ExcludeFromCodeCoverage]
	[AttributeUsage(
		AttributeTargets.Class |
		AttributeTargets.Struct |
		AttributeTargets.Enum |
		AttributeTargets.Constructor |
		AttributeTargets.Method |
		AttributeTargets.Property |
		AttributeTargets.Field |
		AttributeTargets.Event |
		AttributeTargets.Interface |
		AttributeTargets.Delegate
	)]
	internal sealed class MarkerAttribute : Attribute
	{
		public bool Exclude;
		public bool ApplyToMembers;
	}
}
