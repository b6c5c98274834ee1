/*
 * Singleton resource asset, creatable from the asset menu, that holds an inspector-configured
 * GUIStyle for overhead labels and returns it from GetOverheadLabelStyle.
 */
using GalraLio.MyGym.Core.Assets;
using UnityEngine;

namespace GalraLio.MyGym.View.EditorHelpers
{
    [CreateAssetMenu(menuName = "Kingdom/Editor/EditorGizmoHelper", fileName = "EditorGizmoHelper")]
    [SingletonResource("Editor/EditorGizmoHelper")]
    public class EditorGizmoHelper : SingletonResource<EditorGizmoHelper>
    {
        [SerializeField] protected GUIStyle overheadLabelStyle;

        public GUIStyle GetOverheadLabelStyle()
        {
            return overheadLabelStyle;
        }
    }
}
