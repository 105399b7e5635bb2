/*
 * Sample structs and interfaces that show Vexe inspector attributes. They cover serializing
 * private fields, showing a field only while a flag is set, bounding integers, a popup filled from
 * a member path, and ordering fields by display priority.
 */
using Vexe.Runtime.Types;
using UnityEngine;

namespace VFWExamples
{
    public struct MyStruct0
    {
        [Serialize]
        private GameObject Go;
        public MyStruct1 struct1;
    }

    public struct MyStruct1
    {
        [Serialize]
        private float value;
        public Vector3 vector;
    }

    [System.Serializable]
    public struct NestedObject
    {
        public bool Flag4;
        /// <summary>
        /// The flag is named by a string, so renaming Flag4 without changing this text breaks the
        /// link.
        /// </summary>
        [VisibleWhen("Flag4")]
        public int member4;
    }

    [System.Serializable]
    public struct Index2D
    {
        [iClamp(0, 10)]
        readonly public int j;
        [iMin(0)]
        [iMax(10)]
        [Comment("[0 -> 10]")]
        public int i;
    }

    public interface ITest
    {
        Vector3 Vector { get; set; }
    }

    [System.Serializable]
    public struct SomeStruct
    {
        /// <summary>
        /// The popup source is a text path and must match a member reachable as target.Factors.
        /// </summary>
        [Popup("target.Factors")]
        public string factor;
    }

    /// <summary>
    /// The Display values give the order of the fields. Negative values and fractions such as 2.5
    /// are allowed, which places three between two and four.
    /// </summary>
    public struct DisplayOrderExample
    {
        [Display(-2)]
        public int zero;
        [Display(-1)]
        public int one;
        [Display(0)]
        public int two;
        [Display(2.5f)]
        public int three;
        [Display(10)]
        public int four;

        [Display(11)]
        public Five five;

        public struct Five
        {
            [Display(0)]
            public string six;
            [Display(1)]
            public float seven;
            [Display]
            public Color eight;

            public double nine;
            public string ten;
        }
    }

    public interface IAnother
    {
        TestObject2 Test { get; set; }
    }
    public interface IOwner<T>
    {
        T Value { get; set; }
    }

}
