/*
 * Declares an internal class holding two version string constants and no behavior.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Linq.Expressions;

internal class ProcessedByFody
{
    internal const string FodyVersion = "5.1.1.0";
    internal const string ReactiveUI = "9.19.5.506";
}
