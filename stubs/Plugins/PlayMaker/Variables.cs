// Stand-in for the PlayMaker plug-in: FSM variables (FsmFloat, FsmInt, ...), FsmVar, FsmEvent, FsmOwnerDefault and helpers.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace HutongGames.PlayMaker
{
    /// <summary>A variable an FSM keeps by name; actions hold the same instance, so writes are shared.</summary>
    public abstract class NamedVariable
    {
        public string Name = "";
        public abstract Type ValueType { get; }
        public abstract object RawValue { get; set; }
        public virtual VariableType VariableType => VariableType.Unknown;
    }

    public abstract class FsmVariable<T> : NamedVariable
    {
        public T Value { get; set; }
        public override Type ValueType => typeof(T);
        public override object RawValue { get => Value; set => Value = (T)value; }
        public override string ToString() => Value == null ? "" : Value.ToString();
    }

    public class FsmFloat : FsmVariable<float>
    {
        public override VariableType VariableType => VariableType.Float;
        public static implicit operator FsmFloat(float v) => new FsmFloat { Value = v };
    }
    public class FsmInt : FsmVariable<int>
    {
        public override VariableType VariableType => VariableType.Int;
        public static implicit operator FsmInt(int v) => new FsmInt { Value = v };
    }
    public class FsmBool : FsmVariable<bool>
    {
        public override VariableType VariableType => VariableType.Bool;
        public static implicit operator FsmBool(bool v) => new FsmBool { Value = v };
    }
    public class FsmString : FsmVariable<string>
    {
        public FsmString() { Value = ""; }
        public override VariableType VariableType => VariableType.String;
        public static implicit operator FsmString(string v) => new FsmString { Value = v };
    }
    public class FsmColor : FsmVariable<Color>
    {
        public override VariableType VariableType => VariableType.Color;
        public static implicit operator FsmColor(Color v) => new FsmColor { Value = v };
    }
    public class FsmVector3 : FsmVariable<Vector3>
    {
        public override VariableType VariableType => VariableType.Vector3;
        public static implicit operator FsmVector3(Vector3 v) => new FsmVector3 { Value = v };
    }
    public class FsmGameObject : FsmVariable<GameObject>
    {
        public override VariableType VariableType => VariableType.GameObject;
        public static implicit operator FsmGameObject(GameObject v) => new FsmGameObject { Value = v };
    }

    /// <summary>A slot that points at any variable; SetValue converts where the types allow, else leaves it.</summary>
    public class FsmVar
    {
        public NamedVariable NamedVar;
        public FsmVar() { }
        public FsmVar(NamedVariable variable) { NamedVar = variable; }
        public VariableType Type => NamedVar == null ? VariableType.Unknown : NamedVar.VariableType;

        public void SetValue(object value)
        {
            if (NamedVar == null) return;
            Type t = NamedVar.ValueType;
            if (value == null) { if (!t.IsValueType) NamedVar.RawValue = null; return; }
            if (t.IsInstanceOfType(value)) { NamedVar.RawValue = value; return; }
            if (t == typeof(string)) { NamedVar.RawValue = Convert.ToString(value, CultureInfo.InvariantCulture); return; }
            if (value is IConvertible && (t.IsPrimitive))
            {
                try { NamedVar.RawValue = Convert.ChangeType(value, t, CultureInfo.InvariantCulture); } catch (Exception) { }
            }
        }
    }

    public class FsmEvent
    {
        /// <summary>
        /// Name is readonly and no constructor here sets it, so it always stays null; PlayMaker's
        /// FsmEvent gets its name when it is constructed or looked up by name.
        /// </summary>
        public readonly string Name;
        public override string ToString() => Name;
    }

    public enum OwnerDefaultOption { UseOwner, SpecifyGameObject }

    /// <summary>"The FSM's own GameObject" unless a GameObject is given.</summary>
    public class FsmOwnerDefault
    {
        public OwnerDefaultOption OwnerOption;
        public FsmGameObject GameObject;
        public FsmOwnerDefault() { }
        public FsmOwnerDefault(GameObject go) { OwnerOption = OwnerDefaultOption.SpecifyGameObject; GameObject = go; }
    }

    public class FsmAnimationCurve
    {
        public AnimationCurve curve;
    }

    /// <summary>The variables of one FSM, by name, created on first use so their values persist.</summary>
    public class FsmVariables
    {
        readonly Dictionary<string, NamedVariable> vars = new Dictionary<string, NamedVariable>();

        public T Get<T>(string name) where T : NamedVariable, new()
        {
            name = name ?? "";
            if (vars.TryGetValue(name, out var v) && v is T found) return found;
            var made = new T { Name = name };
            vars[name] = made;
            return made;
        }

        public IEnumerable<NamedVariable> All => vars.Values;
        internal void Put(NamedVariable v) { vars[v.Name] = v; }

        public FsmFloat GetFsmFloat(string name) => Get<FsmFloat>(name);
        public FsmInt GetFsmInt(string name) => Get<FsmInt>(name);
        public FsmBool GetFsmBool(string name) => Get<FsmBool>(name);
        public FsmString GetFsmString(string name) => Get<FsmString>(name);
        public FsmVector3 GetFsmVector3(string name) => Get<FsmVector3>(name);
        public FsmGameObject GetFsmGameObject(string name) => Get<FsmGameObject>(name);
    }

    public static class FsmTime
    {
        public static float RealtimeSinceStartup => Time.realtimeSinceStartup;
    }

    public static class ActionHelpers
    {
        public static bool IsLoopingWrapMode(WrapMode mode) => mode == WrapMode.Loop || mode == WrapMode.PingPong;
    }
}
