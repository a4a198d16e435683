using System;

/// <summary>
/// The scripting define a class needs.
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public class MacroDependencyAttribute : Attribute
{
	public readonly string MacroName;

	public MacroDependencyAttribute(string macroName)
	{
		MacroName = macroName;
	}
}
