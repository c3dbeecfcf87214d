using System;

/// <summary>
/// Imported by CStatus with "using static"; nothing from it is used.
/// </summary>
public class GamePoolAttribute : Attribute
{
}
