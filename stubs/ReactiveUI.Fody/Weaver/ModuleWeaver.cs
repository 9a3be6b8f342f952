// Stand-in for the ReactiveUI.Fody weaver (not served here): rewrites the setter of every
// [Reactive] auto-property into this.RaiseAndSetIfChanged(ref <backing field>, value, "Name").
using System.Collections.Generic;
using System.Linq;
using Fody;
using Mono.Cecil;
using Mono.Cecil.Cil;
using Mono.Cecil.Rocks;

/// <summary>
/// Each type's [Reactive] properties are checked, and a property is skipped with an error when its
/// class does not implement IReactiveObject or it lacks a backing field or a setter.
/// ReactiveUI.Fody also weaves [ObservableAsProperty] properties; this stub handles [Reactive]
/// alone.
/// </summary>
public class ModuleWeaver : BaseModuleWeaver
{
    const string ReactiveAttributeName = "ReactiveUI.Fody.Helpers.ReactiveAttribute";

    public override IEnumerable<string> GetAssembliesForScanning()
    {
        yield return "ReactiveUI";
    }

    public override bool ShouldCleanReference => false;

    public override void Execute()
    {
        var extensions = FindTypeDefinition("ReactiveUI.IReactiveObjectExtensions");
        var raiseAndSet = ModuleDefinition.ImportReference(
            extensions.Methods.Single(m => m.Name == "RaiseAndSetIfChanged" && m.Parameters.Count == 4));
        var reactiveObject = FindTypeDefinition("ReactiveUI.IReactiveObject");

        foreach (var type in ModuleDefinition.GetTypes())
        {
            foreach (var property in type.Properties.Where(p => p.CustomAttributes.Any(a => a.AttributeType.FullName == ReactiveAttributeName)))
            {
                if (!Implements(type, reactiveObject))
                {
                    WriteError($"{type.FullName}.{property.Name}: [Reactive] needs a class that implements IReactiveObject");
                    continue;
                }
                var field = type.Fields.SingleOrDefault(f => f.Name == $"<{property.Name}>k__BackingField");
                if (field == null || property.SetMethod == null)
                {
                    WriteError($"{type.FullName}.{property.Name}: [Reactive] needs an auto-property with a setter");
                    continue;
                }
                var selfType = type.HasGenericParameters ? type.MakeGenericInstanceType(type.GenericParameters.ToArray()) : (TypeReference)type;
                var fieldRef = type.HasGenericParameters
                    ? new FieldReference(field.Name, field.FieldType, selfType)
                    : (FieldReference)field;
                var call = new GenericInstanceMethod(raiseAndSet);
                call.GenericArguments.Add(selfType);
                call.GenericArguments.Add(field.FieldType);

                var body = property.SetMethod.Body;
                body.Instructions.Clear();
                body.ExceptionHandlers.Clear();
                var il = body.GetILProcessor();
                il.Emit(OpCodes.Ldarg_0);
                il.Emit(OpCodes.Ldarg_0);
                il.Emit(OpCodes.Ldflda, fieldRef);
                il.Emit(OpCodes.Ldarg_1);
                il.Emit(OpCodes.Ldstr, property.Name);
                il.Emit(OpCodes.Call, call);
                il.Emit(OpCodes.Pop);
                il.Emit(OpCodes.Ret);
            }
        }
    }

    static bool Implements(TypeDefinition type, TypeDefinition iface)
    {
        for (var t = type; t != null; t = t.BaseType?.Resolve())
        {
            if (t.Interfaces.Any(i => i.InterfaceType.FullName == iface.FullName || i.InterfaceType.Resolve()?.Interfaces.Any(j => j.InterfaceType.FullName == iface.FullName) == true))
                return true;
        }
        return false;
    }
}
