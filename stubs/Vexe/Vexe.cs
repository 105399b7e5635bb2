// A stand-in replacement for the inspector framework (Vexe.Runtime.*): the attributes, base behaviours and
// types the scripts name. The attributes only mark members; nothing here draws an inspector.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Vexe.Runtime.Types
{
    [Flags] public enum Seq { LineNumbers = 1, Readonly = 2, Advanced = 4, Fourth = 8, Last = 16 }
    [Flags] public enum Dict { }

    public class CommentAttribute : Attribute { public string comment; public bool helpButton; public CommentAttribute(string comment, bool helpButton = false) { this.comment = comment; this.helpButton = helpButton; } }
    public class ShowAttribute : Attribute { }
    public class HideAttribute : Attribute { }
    public class SerializeAttribute : Attribute { }
    public class DontSerializeAttribute : Attribute { }
    public class BetterV2Attribute : Attribute { }
    public class ParagraphAttribute : Attribute { }
    public class RequiredFromThisAttribute : Attribute { }
    public class HasRequirementsAttribute : Attribute { }
    public class CategoryAttribute : Attribute { public string name; public CategoryAttribute(string name) { this.name = name; } }
    public class VisibleWhenAttribute : Attribute { public string condition; public VisibleWhenAttribute(string condition) { this.condition = condition; } }
    public class PopupAttribute : Attribute { public string populate; public PopupAttribute(string populate) { this.populate = populate; } }
    public class PerItemAttribute : Attribute { public string[] attributes; public PerItemAttribute(params string[] attributes) { this.attributes = attributes; } }
    public class InlineAttribute : Attribute { public bool HideButton; }
    public class OnChangedAttribute : Attribute { public string Call; public OnChangedAttribute() { } public OnChangedAttribute(string call) { Call = call; } }
    public class fSliderAttribute : Attribute { public float left, right; public fSliderAttribute(float left, float right) { this.left = left; this.right = right; } }
    public class vSliderAttribute : Attribute { public float left, right; public vSliderAttribute(float left, float right) { this.left = left; this.right = right; } }
    public class iClampAttribute : Attribute { public int min, max; public iClampAttribute(int min, int max) { this.min = min; this.max = max; } }
    public class iMinAttribute : Attribute { public int min; public iMinAttribute(int min) { this.min = min; } }
    public class iMaxAttribute : Attribute { public int max; public iMaxAttribute(int max) { this.max = max; } }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class ButtonAttribute : Attribute { public string method, label; public ButtonAttribute(string method, string label = null) { this.method = method; this.label = label ?? method; } }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class DefineCategoryAttribute : Attribute
    {
        public string name; public float order; public string[] members;
        public DefineCategoryAttribute(string name, params string[] members) { this.name = name; this.members = members; }
        public DefineCategoryAttribute(string name, float order, params string[] members) : this(name, members) { this.order = order; }
    }

    public class DisplayAttribute : Attribute
    {
        public float order; public Seq SeqOpt; public Dict DictOpt; public string FormatMethod;
        public DisplayAttribute() { }
        public DisplayAttribute(int order) { this.order = order; }
        public DisplayAttribute(float order) { this.order = order; }
        public DisplayAttribute(Seq seqOpt) { SeqOpt = seqOpt; }
        public DisplayAttribute(Dict dictOpt) { DictOpt = dictOpt; }
    }

    public class BaseBehaviour : MonoBehaviour { }
    public class BetterBehaviour : BaseBehaviour { public virtual void Reset() { } }

    [Serializable] public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue> { }

    public static class Message { public static void Post<T>(T message) { } }
}

namespace Vexe.Runtime.Extensions { static class Placeholder { } }
namespace Vexe.Runtime.Helpers { static class Placeholder { } }

namespace VFWExamples { public class TestObject2 { } }
