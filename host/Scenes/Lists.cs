using System;
using GalraLio.MyGym.View.UI.Base;
using UnityEngine;
using UnityEngine.UI;

namespace MyGym.Host.Scenes
{
    /// <summary>
    /// The list views (UIBaseViewList&lt;T&gt; and UIViewList&lt;T&gt;): their item prefab carries
    /// the item component T, and the items root ("items") of a UIBaseViewList is a one-column grid
    /// in a scroll view, as the list code lays its items out; the items root of a UIViewList is a
    /// one-column grid too.
    /// </summary>
    public static class Lists
    {
        public static GameObject FillTree(GameObject root)
        {
            foreach (var view in root.GetComponentsInChildren<MonoBehaviour>(true))
            {
                var itemType = ItemType(view.GetType());
                if (itemType == null) continue;
                var field = view.GetType().GetField("itemPrefab");
                var prefab = field.GetValue(view) as GameObject;
                if (prefab == null || prefab.GetComponent(itemType) == null)
                {
                    field.SetValue(view, Engine.CreatePrefab(itemType.Name, item =>
                    {
                        item.AddComponent<RectTransform>();
                        item.AddComponent<Image>();
                        item.AddComponent<Button>();
                        item.AddComponent(itemType);
                        SceneKit.Complete(item);
                    }));
                }

                // A UIViewList's items root lays its rows out as the editor's list does.
                var itemsRoot = view.GetType().GetField("itemsRoot")?.GetValue(view) as Transform;
                if (itemsRoot != null && itemsRoot.GetComponent<LayoutGroup>() == null) OneColumn(itemsRoot.gameObject.AddComponent<GridLayoutGroup>());
                GameObject items = null;
                foreach (Transform child in view.transform)
                {
                    if (child.GetComponent<UIGenericViewItem>()?.alias == "items" || child.GetComponent<UIGenericView>()?.alias == "items") items = child.gameObject;
                }

                if (items == null) continue;
                if (items.GetComponent<ScrollRect>() == null) items.AddComponent<ScrollRect>();
                OneColumn(items.GetComponent<GridLayoutGroup>() ?? items.AddComponent<GridLayoutGroup>());
            }

            return root;
        }

        private static void OneColumn(GridLayoutGroup grid)
        {
            grid.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
            grid.constraintCount = 1;
            grid.cellSize = new Vector2(400f, 100f);
        }

        private static Type ItemType(Type type)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                if (t.IsGenericType && (t.GetGenericTypeDefinition() == typeof(UIBaseViewList<>) || t.GetGenericTypeDefinition() == typeof(UIViewList<>))) return t.GetGenericArguments()[0];
            }

            return null;
        }
    }
}
