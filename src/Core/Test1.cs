/*
 * A MonoBehaviour that, on Start, uses log output to check that reflection can fill array
 * properties through a generic factory. It looks up a public property by name and takes its
 * element type. It then closes TestGeneric.MakeTArray over that type and assigns the returned
 * array back to the property. MakeTArray yields five default-constructed elements, so strArray
 * goes from {1, 2, 3} to five zeros. SomeClasses goes from null to five SomeClass instances.
 */
using System.Linq;
using UnityEngine;

namespace GalraLio.MyGym.Core
{
    public class Test1 : MonoBehaviour
    {
        public int[] strArray { get; set; }
        public SomeClass[] SomeClasses { get; set; }

        public void Start()
        {
            strArray = new[] { 1, 2, 3 };

            Debug.Log("Should be 1: " + strArray[0]);

            var tester = new TestGeneric();
            var type = GetType();
            var property = type.GetProperty("strArray", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
            var method = GetParserMethodForTypeOf(property);
            var returnedProperty = method.Invoke(tester, new object[] { });
            property.SetValue(this, returnedProperty);

            Debug.Log("Should be empty: " + strArray[0]);
            // SomeClasses is still null here, so the null-conditional index logs an empty value
            // instead of throwing.
            Debug.Log("Should be null:" +  SomeClasses?[0]);

            var property2 = type.GetProperty("SomeClasses", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
            var method2 = GetParserMethodForTypeOf(property2);
            var returnedProperty2 = method2.Invoke(tester, new object[] { });
            property2.SetValue(this, returnedProperty2);

            Debug.Log("Should be 12345: " + SomeClasses[0]);
        }

        private System.Reflection.MethodInfo GetParserMethodForTypeOf(System.Reflection.PropertyInfo propertyInfo)
        {
            // The property must be an array type; GetElementType gives int for int[] and SomeClass
            // for SomeClass[].
            var propertyType = propertyInfo.PropertyType.GetElementType();

            var method = typeof(TestGeneric).GetMethod(
                                                            "MakeTArray",
                                                            System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
            // The element type must have a public parameterless constructor to satisfy
            // MakeTArray's new() constraint; int and SomeClass both qualify.
            return method.MakeGenericMethod(new[] { propertyType });
        }

        public class SomeClass
        {
            override public string ToString()
            {
                return "12345";
            }
        }
    }

    public class TestGeneric
    {
        public T[] MakeTArray<T>() where T : new()
        {
            return MakeTEnum<T>().ToArray();
        }

        /// <summary>
        /// A lazy iterator; MakeTArray materializes it, creating exactly five instances.
        /// </summary>
        public System.Collections.Generic.IEnumerable<T> MakeTEnum<T>() where T : new()
        {
            for (int i = 0; i < 5; i++)
            {
                yield return new T();
            }
        }
    }
}
