// Stand-in for the ReactiveUI.Fody package (not served here): the [Reactive] marker that the
// weaver in ../Weaver turns into RaiseAndSetIfChanged setters.
using System;

namespace ReactiveUI.Fody.Helpers
{
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ReactiveAttribute : Attribute
    {
    }
}
