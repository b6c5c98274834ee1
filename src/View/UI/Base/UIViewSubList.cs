/*
 * Adds a list component to an existing object at runtime, gives it an item prefab, and uses that
 * same object as the parent for the created items. Each call adds another component.
 */
namespace GalraLio.MyGym.View.UI.Base
{
	using UnityEngine;

	public class UIViewSubList<T> : UIViewList<T> where T : UIBaseViewListItem {}

	public static class UIViewSubListFactory<TList,TItem> where TList : UIViewSubList<TItem> where TItem : UIBaseViewListItem
	{
		public static TList CreateUiList( Transform listRoot, string itemPrefabPath )
		{
			GameObject go = listRoot.gameObject;
			TList list = go.AddComponent<TList>();
			// Resources.Load takes a path relative to a Resources folder and returns null when
			// nothing is found there.
			list.itemPrefab = Resources.Load<GameObject>(itemPrefabPath);
			list.setRoot( listRoot );

			return list;
		}
		public static TList CreateUiList( Transform listRoot, GameObject itemPrefab )
		{
			GameObject go = listRoot.gameObject;
			TList list = go.AddComponent<TList>();
			list.itemPrefab = itemPrefab;
			list.setRoot( listRoot );

			return list;
		}
	}
}
