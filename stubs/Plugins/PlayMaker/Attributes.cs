// Stand-in for the PlayMaker plug-in: the attributes and enums custom actions are declared with.
using System;

namespace HutongGames.PlayMaker
{
    /// <summary>
    /// Lists only two categories; PlayMaker's ActionCategory enum has many more.
    /// </summary>
    public enum ActionCategory { AnimateVariables, GameObject }
    public enum UIHint { Variable }
    public enum VariableType { Unknown, Float, Int, Bool, GameObject, String, Vector3, Color }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActionCategoryAttribute : Attribute
    {
        public readonly string Category;
        public ActionCategoryAttribute(string category) { Category = category; }
        public ActionCategoryAttribute(ActionCategory category) { Category = category.ToString(); }
    }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class TooltipAttribute : Attribute
    {
        public readonly string Text;
        public TooltipAttribute(string text) { Text = text; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RequiredFieldAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class UIHintAttribute : Attribute
    {
        public readonly UIHint Hint;
        public UIHintAttribute(UIHint hint) { Hint = hint; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class CheckForComponentAttribute : Attribute
    {
        public readonly Type Type;
        public CheckForComponentAttribute(Type type) { Type = type; }
    }
}
