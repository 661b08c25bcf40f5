/*
 * Combinable bit flags that set a command's default state and its dynamic features.
 */
using System;

namespace Devart.Shell;

[Flags]
public enum CommandBehaviour
{
	None = 0,
	DefaultDisabled = 1,
	DefaultInvisible = 2,
	DefaultChecked = 4,
	DynamicText = 8,
	List = 0x10,
	DynamicImage = 0x20,
	AutoCheck = 0x40
}
