// A stand-in replacement for the inspector framework (Vexe.Runtime.*): the attributes, base behaviours and
// types the scripts name. The attributes only mark members; nothing here draws an inspector.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Vexe.Runtime.Types
{
    [Flags] public enum Seq { LineNumbers = 1, Readonly = 2, Advanced = 4, Fourth = 8, Last = 16 }
    [Flags] public enum Dict { }

    public class CommentAttribute : Attribute { public CommentAttribute(string comment, bool helpButton = false) { } }
    public class ShowAttribute : Attribute { }
    public class HideAttribute : Attribute { }
    public class SerializeAttribute : Attribute { }
    public class DontSerializeAttribute : Attribute { }
    public class BetterV2Attribute : Attribute { }
    public class ParagraphAttribute : Attribute { }
    public class RequiredFromThisAttribute : Attribute { }
    public class HasRequirementsAttribute : Attribute { }
    public class CategoryAttribute : Attribute { public CategoryAttribute(string name) { } }
    public class VisibleWhenAttribute : Attribute { public VisibleWhenAttribute(string condition) { } }
    public class PopupAttribute : Attribute { public PopupAttribute(string populate) { } }
    public class PerItemAttribute : Attribute { public PerItemAttribute(params string[] attributes) { } }
    public class InlineAttribute : Attribute { public bool HideButton; }
    public class OnChangedAttribute : Attribute { public string Call; public OnChangedAttribute() { } public OnChangedAttribute(string call) { } }
    public class fSliderAttribute : Attribute { public fSliderAttribute(float left, float right) { } }
    public class vSliderAttribute : Attribute { public vSliderAttribute(float left, float right) { } }
    public class iClampAttribute : Attribute { public iClampAttribute(int min, int max) { } }
    public class iMinAttribute : Attribute { public iMinAttribute(int min) { } }
    public class iMaxAttribute : Attribute { public iMaxAttribute(int max) { } }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class ButtonAttribute : Attribute { public ButtonAttribute(string method, string label = null) { } }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class DefineCategoryAttribute : Attribute
    {
        public DefineCategoryAttribute(string name, params string[] members) { }
        public DefineCategoryAttribute(string name, float order, params string[] members) { }
    }

    public class DisplayAttribute : Attribute
    {
        public string FormatMethod;
        public DisplayAttribute() { }
        public DisplayAttribute(int order) { }
        public DisplayAttribute(float order) { }
        public DisplayAttribute(Seq seqOpt) { }
        public DisplayAttribute(Dict dictOpt) { }
    }

    public class BaseBehaviour : MonoBehaviour { }
    public class BetterBehaviour : BaseBehaviour { public virtual void Reset() { } }

    [Serializable] public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue> { }

    public static class Message { public static void Post<T>(T message) { } }
}

namespace Vexe.Runtime.Extensions { static class Placeholder { } }
namespace Vexe.Runtime.Helpers { static class Placeholder { } }

namespace VFWExamples { public class TestObject2 { } }
