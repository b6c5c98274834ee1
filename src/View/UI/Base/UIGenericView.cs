/*
 * Builds an alias lookup over a UI hierarchy so other code can reach its parts by name rather than
 * by transform path. Init walks the children once. Objects carrying UIGenericViewItem become
 * items. Objects carrying UIGenericView become sub-views and end the walk down that branch. Each
 * sub-view is then Init'ed in turn, so a view indexes only the objects between itself and the next
 * nested view. After Init, the alias helpers look the name up in itemsDic, many also in
 * subViewsDic, and log "Wrong alias" on a miss. Rename and Duplicate keep the lookup tables in
 * step with the hierarchy; DestroyChildren does not.
 */
namespace GalraLio.MyGym.View.UI.Base
{
	using System;
	using System.Collections.Generic;
	using UnityEngine;
	using UnityEngine.UI;
	
	[ExecuteInEditMode]
	[DisallowMultipleComponent]
	public class UIGenericView : MonoBehaviour
	{
		/// <summary>
		/// Key under which the enclosing view lists this one in subViewsDic. A view with an empty
		/// alias is still scanned and Init'ed, but it cannot be fetched by name.
		/// </summary>
		public string alias;
		/// <summary>
		/// When set, the enclosing view neither Init's nor indexes this view. It still stays in
		/// subViews, so HideSubViews still hides it.
		/// </summary>
		public bool skip;

		/// <summary>
		/// The transform that path is measured from. For a nested view it is the enclosing view's
		/// transform; for a view that initialised itself in Awake it is its own transform.
		/// </summary>
		private Transform rootView;

		/// <summary>
		/// Joins the names from this object up to, but not including, rootView with '/'. For a view
		/// Init'ed by an enclosing view at Panel, with hierarchy Panel/Body/Shop, path is
		/// "Body/Shop". For a self-initialised view it is empty.
		/// </summary>
		public string path { get { return UIGenericViewItem.GetItemPath( rootView, transform ); } }

		/// <summary>
		/// Both dictionaries stay null until Init runs, which is what Awake tests; only Init,
		/// Rename and Duplicate change them.
		/// </summary>
		public Dictionary<string, UIGenericViewItem >	itemsDic;
		public Dictionary<string, UIGenericView >		subViewsDic;

		/// <summary>
		/// Holds every item the scan found, including items whose alias was already taken, plus
		/// this object's own item if it has one.
		/// </summary>
		public List<UIGenericViewItem>	items	{ get; private set; }
		public List<UIGenericView>		subViews{ get; private set; }

		/// <summary>
		/// Because of ExecuteInEditMode, Awake runs in the editor too.
		/// </summary>
		void Awake()
		{
			// Skips a second scan when an enclosing view's Init has already initialised this one.
			if( this.itemsDic == null )
			{ 
				this.Init( this.transform );
			}
		}

		public void Init( Transform rootView )
		{
			this.rootView = rootView;

			// These sizes are only capacity hints. The extra slot in items is for an item on this
			// view's own object.
			this.subViews	= new List<UIGenericView>( this.transform.childCount );
			this.items		= new List<UIGenericViewItem>( this.transform.childCount+1 );
			
			this.FindItemsInChildren( this.transform );

			{	
				// This view's own object may also carry an item. It is added after the children,
				// so a child with the same alias takes the key first.
				UIGenericViewItem item = this.transform.GetComponent<UIGenericViewItem>();
				if( item != null )
				{
					this.items.Add( item );
				}
			} 

			this.itemsDic		= new Dictionary<string, UIGenericViewItem>( this.items.Count );
			this.subViewsDic	= new Dictionary<string, UIGenericView>( this.subViews.Count );

			foreach( UIGenericViewItem item in this.items )
			{ 
				if( item != null )
				{
					// Items with a null alias are ignored. When two items share an alias, the
					// first in scan order keeps the key. The later one stays in items, but it is
					// not Init'ed here and cannot be reached by name.
					if( item.alias != null )
					{ 
						if( this.itemsDic.ContainsKey( item.alias ) )
						{
							UIGenericViewItem foundItem = this.itemsDic[item.alias];
						}
						else
						{
							// Items are Init'ed with this view as their root, so their path is
							// relative to it.
							item.Init( this.transform );

							this.itemsDic.Add( item.alias, item );
						}
					}
				}
			}

			foreach( UIGenericView view in this.subViews )
			{
				if( view.skip )
				{
					continue;
				}

				// A duplicate sub-view alias is logged with both paths, and the second view is
				// left un-Init'ed. Empty aliases never enter the dictionary, so they never
				// collide.
				if( this.subViewsDic.ContainsKey( view.alias ) )
				{
					UIGenericView foundView = this.subViewsDic[view.alias];
					Debug.LogErrorFormat( "duplicate alias {0} \n {1} \n {2}", view.alias, view.path, foundView.path );
				}
				else
				{
					// This recurses: the nested view scans its own subtree, with this view as its
					// root.
					view.Init( this.transform );

					if( !string.IsNullOrEmpty( view.alias ) )
					{
						this.subViewsDic.Add( view.alias, view );
					}
				}
			}
		}

		/// <summary>
		/// Walks the descendants depth-first. A child carrying UIGenericView is recorded as a
		/// sub-view and its subtree is not entered, so a nested view's items belong only to it;
		/// this check comes first, so an object with both components counts as a sub-view. A child
		/// carrying only an item is recorded and still descended into, so items may nest under
		/// items.
		/// </summary>
		void FindItemsInChildren( Transform transform )
		{
			foreach( Transform child in transform )
			{ 
				UIGenericView view =  child.GetComponent<UIGenericView>();
				if( view == null )
				{ 
					UIGenericViewItem item = child.GetComponent<UIGenericViewItem>();
					if( item != null )
					{
						this.items.Add( item );	
					}
					this.FindItemsInChildren( child );
				}
				else
				{
					this.subViews.Add( view );
				}
			}
		}

		/// <summary>
		/// This and the following setters look only in itemsDic. A sub-view alias or an unknown
		/// alias logs "Wrong alias" and changes nothing.
		/// </summary>
		public void SetButtonCallback( string alias, Action callback )
		{
			UIGenericViewItem item;
			if( this.itemsDic.TryGetValue( alias, out item ) )
			{ 
				item.SetButtonCallback( callback );
			}
			else
			{
				Debug.LogError( string.Format( "Wrong alias: '{0}'.", alias ) );
			}
		}

		public void ResetButtonCallback( string alias )
		{
			UIGenericViewItem item;
			if( this.itemsDic.TryGetValue( alias, out item ) )
			{ 
				item.ResetButtonCallback();
			}
			else
			{
				Debug.LogError( string.Format( "Wrong alias: '{0}'.", alias ) );
			}
		}

		public void SetToggleCallback( string alias, Action<bool> callback )
		{
			UIGenericViewItem item;
			if( this.itemsDic.TryGetValue( alias, out item ) )
			{ 
				item.SetToggleCallback( callback );
			}
			else
			{
				Debug.LogError( string.Format( "Wrong alias: '{0}'.", alias ) );
			}
		}

		public void ResetToggleCallback( string alias )
		{
			UIGenericViewItem item;
			if( this.itemsDic.TryGetValue( alias, out item ) )
			{ 
				item.ResetToggleCallback();
			}
			else
			{
				Debug.LogError( string.Format( "Wrong alias: '{0}'.", alias ) );
			}
		}

		public void SetToggelOn( string alias, bool isOn )
		{
			UIGenericViewItem item;
			if( this.itemsDic.TryGetValue( alias, out item ) )
			{ 
				item.SetToggleOn( isOn );
			}
			else
			{
				Debug.LogError( string.Format( "Wrong alias: '{0}'.", alias ) );
			}
		}

		public void SetSliderValue( string alias, float value )
		{
			UIGenericViewItem item;
			if( this.itemsDic.TryGetValue( alias, out item ) )
			{
				item.SetSliderValue( value );
			}
			else
			{
				Debug.LogError( string.Format( "Wrong alias: '{0}'.", alias ) );
			}
		}

		/// <summary>
		/// Fetches numbered aliases starting at 1: ("star", 3) asks for "star1", "star2" and
		/// "star3". A missing one leaves null in its slot and logs an error.
		/// </summary>
		public GameObject[] GetGameObjects( string alias, int count )
		{
			GameObject[] arr = new GameObject[count];

			for( int i = 0; i < count; i++ )
			{
				arr[i] = this.GetGameObject(alias + (i+1).ToString() );
			}

			return arr;
		}
		
		public GameObject GetGameObject( string alias, bool noLogError = false )
		{
			Transform child = this.GetTransform( alias, noLogError );
			return child != null ? child.gameObject : null;
		}

		/// <summary>
		/// Items are checked before sub-views, so an alias present in both resolves to the item.
		/// noLogError lets callers probe for optional parts and get null without a log.
		/// </summary>
		public Transform GetTransform( string alias, bool noLogError = false )
		{
			UIGenericViewItem item;
			if( this.itemsDic.TryGetValue( alias, out item ) )
			{ 
				return item.transform;
			}
			
			UIGenericView view;
			if( this.subViewsDic.TryGetValue( alias, out view ) )
			{
				return view.transform;
			}

			if( !noLogError )
			{
				Debug.LogError( string.Format( "Wrong alias: '{0}'.", alias ) );
			}

			return null;
		}

		/// <summary>
		/// Looks only on the aliased object itself. Unlike GetTransform, the error on a miss cannot
		/// be silenced, and the result is null.
		/// </summary>
		public T GetComponent<T>( string alias ) where T : Component
		{
			UIGenericViewItem item;
			if( this.itemsDic.TryGetValue( alias, out item ) )
			{ 
				return item.GetComponent<T>();
			}
			
			UIGenericView view;
			if( this.subViewsDic.TryGetValue( alias, out view ) )
			{
				return view.GetComponent<T>();
			}

			Debug.LogError( string.Format( "Wrong alias: '{0}'.", alias ) );
			
			return default(T);
		}

		/// <summary>
		/// Unity's GetComponentInChildren checks the aliased object itself before its descendants.
		/// </summary>
		public T GetComponentInChildren<T>( string alias ) where T : Component
		{
			UIGenericViewItem item;
			if( this.itemsDic.TryGetValue( alias, out item ) )
			{ 
				return item.GetComponentInChildren<T>();
			}
			
			UIGenericView view;
			if( this.subViewsDic.TryGetValue( alias, out view ) )
			{
				return view.GetComponentInChildren<T>();
			}

			Debug.LogError( string.Format( "Wrong alias: '{0}'.", alias ) );
			
			return default(T);
		}

		public void SetActive( string alias, bool value = true )
		{
			UIGenericViewItem item;
			if( this.itemsDic.TryGetValue( alias, out item ) )
			{ 
				item.gameObject.SetActive( value );
			}
			else
			{
				UIGenericView view;
				if( this.subViewsDic.TryGetValue( alias, out view ) )
				{
					view.gameObject.SetActive( value );
				}
				else
				{
					Debug.LogError( string.Format( "Wrong alias: '{0}'.", alias ) );
				}
			}
		}

		/// <summary>
		/// Reports activeSelf, the object's own flag, so it can be true while a parent is inactive.
		/// An unknown alias also returns false, after logging.
		/// </summary>
		public bool GetActive( string alias )
		{
			UIGenericViewItem item;
			if( this.itemsDic.TryGetValue( alias, out item ) )
			{ 
				return item.gameObject.activeSelf;
			}
			else
			{
				UIGenericView view;
				if( this.subViewsDic.TryGetValue( alias, out view ) )
				{
					return view.gameObject.activeSelf;
				}
				else
				{
					Debug.LogError( string.Format( "Wrong alias: '{0}'.", alias ) );
				}
			}

			return false;
		}

		/// <summary>
		/// Works on items only. It toggles the item's parent, which affects every sibling under
		/// that parent as well.
		/// </summary>
		public void SetActiveParent( string alias, bool value = true )
		{
			UIGenericViewItem item;
			if( this.itemsDic.TryGetValue( alias, out item ) )
			{ 
				Transform parent = item.transform.parent;
				parent.gameObject.SetActive(value);
			}
			else
			{
				Debug.LogError( string.Format( "Wrong alias: '{0}'.", alias ) );
			}
		}

		/// <summary>
		/// Only direct children change. The item itself and deeper descendants keep their own
		/// flags.
		/// </summary>
		public void SetActiveChildren( string alias, bool value = true )
		{
			UIGenericViewItem item;
			if( this.itemsDic.TryGetValue( alias, out item ) )
			{
				Transform parent = item.transform;
				for(int i=0; i<parent.childCount; i++)
				{
					Transform child = parent.GetChild(i);
					child.gameObject.SetActive(value);
				}
			}
			else
			{
				Debug.LogError( string.Format( "Wrong alias: '{0}'.", alias ) );
			}
		}

		public void SetSprite( string alias, Sprite sprite )
		{
			UIGenericViewItem item;
			if( this.itemsDic.TryGetValue( alias, out item ) )
			{
				item.SetSprite( sprite );
			}
			else
			{
				Debug.LogError( string.Format( "Wrong alias: '{0}'.", alias ) );
			}
		}

		public void SetText( string alias, string text )
		{
			UIGenericViewItem item;
			if( this.itemsDic.TryGetValue( alias, out item ) )
			{
				item.SetText( text );
			}
			else
			{
				Debug.LogError( string.Format( "Wrong alias: '{0}'.", alias ) );
			}
		}

		public void ShowAnimated( string alias, bool show )
		{
			UIGenericViewItem item;
			if( this.itemsDic.TryGetValue( alias, out item ) )
			{
				item.ShowAnimated( show );
			}
			else
			{
				Debug.LogError( string.Format( "Wrong alias: '{0}'.", alias ) );
			}
		}

		/// <summary>
		/// Hides every entry in subViews, including views marked skip and views without an alias.
		/// </summary>
		public void HideSubViews()
		{
			foreach( UIGenericView subView in this.subViews )
			{ 
				subView.gameObject.SetActive( false );
			}
		}

		/// <summary>
		/// Hides every scanned item. If this view's own object carries an item, that includes the
		/// view itself.
		/// </summary>
		public void HideItems()
		{
			foreach( UIGenericViewItem item in this.items )
			{ 
				item.gameObject.SetActive( false );
			}
		}

		/// <summary>
		/// Unlike SetActiveChildren, this only deactivates and also accepts sub-view aliases.
		/// </summary>
		public void HideChildren( string alias )
		{
			UIGenericViewItem item;
			if( this.itemsDic.TryGetValue( alias, out item ) )
			{
				foreach( Transform child in item.transform )
				{
					child.gameObject.SetActive(false);
				}
			}
			else
			{
				UIGenericView view;
				if( this.subViewsDic.TryGetValue( alias, out view ) )
				{
					foreach( Transform child in view.transform )
					{
						child.gameObject.SetActive(false);
					}
				}
				else
				{
					Debug.LogError( string.Format( "Wrong alias: '{0}'.", alias ) );
				}
			}
		}

		public UIGenericView GetSubView( string alias )
		{
			UIGenericView view;
			if( this.subViewsDic.TryGetValue( alias, out view ) )
			{ 
				return view;
			}

			Debug.LogError( string.Format( "Wrong alias: '{0}'.", alias ) );

			return null;
		}

		/// <summary>
		/// Order matters: all sub-views are hidden first, then the chosen one is activated. An
		/// alias that names an item is activated, but GetSubView then logs and returns null.
		/// </summary>
		public UIGenericView IsolateSubView( string alias )
		{	
			this.HideSubViews();
			this.SetActive( alias );
			return this.GetSubView( alias );
		}

		/// <summary>
		/// Destroy takes effect at the end of the frame, so the children still count until then.
		/// items, subViews and both dictionaries keep entries for anything destroyed here.
		/// </summary>
		void DestroyChildren( Transform transform )
		{
			foreach( Transform child in transform )
			{
				DestroyObject( child.gameObject );
			}
		}

		/// <summary>
		/// The default empty alias clears this view's own children.
		/// </summary>
		public void DestroyChildren( string alias = "" )
		{
			if( alias == string.Empty )
			{ 
				this.DestroyChildren( this.transform );
			}
			else
			if( this.itemsDic.ContainsKey( alias ) )
			{ 
				this.DestroyChildren( this.itemsDic[alias].transform );
			}
			else
			if( this.subViewsDic.ContainsKey( alias ) )
			{ 
				this.DestroyChildren( this.subViewsDic[alias].transform );
			}
			else
			{
				Debug.LogError( "DestroyChildren Wrong alias " + alias );
			}
		}

		/// <summary>
		/// Add runs before Remove, so a newAlias already in the same dictionary throws and the old
		/// key is kept. The GameObject is renamed to newAlias as well.
		/// </summary>
		public void Rename( string alias, string newAlias )
		{
			if( this.itemsDic.ContainsKey( alias ) )
			{ 
				UIGenericViewItem item = this.itemsDic[alias];

				item.alias = newAlias;
				this.itemsDic.Add( newAlias, item );
				this.itemsDic.Remove( alias ); 

				item.gameObject.name = newAlias;
			} 
			else
			if( this.subViewsDic.ContainsKey( alias ) )
			{ 
				UIGenericView item = this.subViewsDic[alias];

				item.alias = newAlias;
				this.subViewsDic.Add( newAlias, item );
				this.subViewsDic.Remove( alias ); 

				item.gameObject.name = newAlias;
			} 
			else
			{
				Debug.LogError( "Rename wrong alias " + alias );
			}
		}

		/// <summary>
		/// The private overload returns the copy, but this one discards it, so callers fetch the
		/// copy afterwards by newAlias.
		/// </summary>
		public void Duplicate( string alias, string newAlias )
		{
			if( this.itemsDic.ContainsKey( alias ) )
			{ 
				this.Duplicate( this.itemsDic[alias].gameObject, newAlias );
			}
			else
			if( this.subViewsDic.ContainsKey( alias ) )
			{ 
				this.Duplicate( this.subViewsDic[alias].gameObject, newAlias );
			}
			else
			{
				Debug.LogError( "Rename wrong alias " + alias );
			}
		}

		/// <summary>
		/// The copy is placed under the source's parent. Unlike the scan, this checks for an item
		/// component before a view component.
		/// </summary>
		GameObject Duplicate( GameObject obj, string alias )
		{
			GameObject duplicated = Instantiate( obj, obj.transform.parent );
			UIGenericViewItem uiComponent  = duplicated.GetComponent<UIGenericViewItem>();

			if( uiComponent != null )
			{
				uiComponent.alias = alias;
				// The copied item is Init'ed and listed like an item found by the scan.
				uiComponent.Init( this.transform );
				this.items.Add( uiComponent );
				// Dictionary.Add throws if this alias is already in use.
				this.itemsDic.Add( alias, uiComponent );
			}
			else
			{
				UIGenericView uiView = duplicated.GetComponent<UIGenericView>();
				if( uiView != null )
				{
					uiView.alias = alias;
					// The copied view is listed here but not Init'ed.
					this.subViews.Add( uiView );
					this.subViewsDic.Add( alias, uiView );
				}
				else
				{
					Debug.LogError( "UIGenericView : can't duplicate alias " + alias );
					// An object with neither component is removed again, and null is returned.
					Destroy( duplicated );
					return null;
				}
			}

			duplicated.name = alias;
			
			return duplicated;
		}
	}
}
