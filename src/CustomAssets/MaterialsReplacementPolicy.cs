/*
 * Serialized data describing named material-replacement policies. Each policy lists substitutions
 * that pair an original material and shader with a substitute. Each substitution also records
 * which properties, and whether the render queue, should come from the substitute.
 */
using GalraLio.InspectorHelpers;
using UnityEngine;

namespace GalraLio.MyGym.CustomAssets {
    [CreateAssetMenu(menuName = "Kingdom/Materials Replacement Policy")]
    public sealed class MaterialsReplacementPolicy : ScriptableObject {
        [ReorderableList] public PolicyData[] array;

        [System.Serializable]
        public struct PolicyData {
            public string name;

            [ReorderableList] public Substitution[] substitutions;

            [System.Serializable]
            public struct Substitution {
                public Material original;
                public Material substitute;
                public Shader originalShader;
                public Shader substituteShader;

                /// <summary>
                /// Each entry pairs a property name with its kind: colour, float, int, matrix,
                /// texture, texture offset or scale, vector, or an array of one of these.
                /// </summary>
                public PropertyMode[] propertiesFromSubstitute;

                public bool useRenderQueueFromSubstitute;

                [System.Serializable]
                public struct PropertyMode {
                    public string name;
                    public Type type;

                    public enum Type {
                        Color,
                        ColorArray,
                        Float,
                        FloatArray,
                        Int,
                        Matrix,
                        MatrixArray,
                        Texture,
                        TextureOffset,
                        TextureScale,
                        Vector,
                        VectorArray,
                    }
                }
            }
        }
    }
}
