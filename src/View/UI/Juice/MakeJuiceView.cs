/*
 * Drives the juice-making screen: recipe tiles that are dragged onto a row of order slots, the
 * order queue display, and a storage HUD. Awake builds 8 recipe tiles and 6 order slots by cloning
 * the first of each. Set orderSlotsAvailable and orderSlotUnlockPrice before assigning Orders,
 * because SetOrders reads them. Drag state lives in JuiceDragHandler's static itemBeingDragged and
 * itemDraggedIndex, which OnDragBegin reads and OnDragEnd resets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using GalraLio.MyGym.Logic.JuiceBar;
using GalraLio.MyGym.Logic.Storables;
using GalraLio.MyGym.Logic.Tutorial;
using GalraLio.MyGym.View.UI.Base;
using GalraLio.MyGym.View.UI.WindowTypes;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace GalraLio.MyGym.View.UI.Juice
{
	[RequireComponent(typeof(UIGenericView))]
	public class MakeJuiceView: UIBaseView
	{
		[HideInInspector]
		public List<MakeJuiceOrderItemView> orderViews = new List<MakeJuiceOrderItemView>();
		public List<JuiceRecipeItemView> recipes = new List<JuiceRecipeItemView>();
		
		[HideInInspector]
		public int orderSlotsAvailable;
		[HideInInspector]
		public int orderSlotUnlockPrice;

		[HideInInspector]
		public Action UpdateOrdersCallback;
		[HideInInspector]
		public JuiceRecipeDetailsView recipeDetails;

		private CanvasGroup ordersCanvas;

		public IReadOnlyList<JuiceOrderLogic> Orders { set { SetOrders(value); } }

		public Func<string> storageInfoGetter;
		public Func<float> storageCapacityGetter;
		public Func<bool> storageButtonEnableGetter;

		public Action onStorageClick { set { genericView.SetButtonCallback("btnStorageHud", value); } }

		private Image flyJuice;

		protected void Awake()
		{
			base.Awake();
			
			ordersCanvas = genericView.GetComponent<CanvasGroup>("orders");

			// recipe1 is the template: seven clones aliased recipe2 to recipe8 give 8 tiles, and a
			// tile's position in recipes is the index GetIndexOfDraggable returns.
			UIGenericView first = genericView.GetSubView("recipe1");
			recipes.Add(first.GetComponent<JuiceRecipeItemView>());
			for (int i = 2; i <= 8; i++)
			{
				GameObject clone = Instantiate(first.gameObject, first.transform.parent);
				clone.name = "Recipe" + i;
				JuiceRecipeItemView view = clone.GetComponent<JuiceRecipeItemView>();
				view.genericView.alias = "recipe" + i;
				recipes.Add(view);
			}
			
			UIGenericView order1 = genericView.GetSubView("order1"); 
			orderViews.Add(order1.GetComponent<MakeJuiceOrderItemView>());
			// Five clones of order1 get idx 1 to 5, giving 6 slots whose list position matches
			// idx; order1's own idx is not set here.
			for (int i = 1; i < 6; i++)
			{
				GameObject clone = Instantiate(order1.gameObject, order1.transform.parent); 
				MakeJuiceOrderItemView orderView = clone.GetComponent<MakeJuiceOrderItemView>();
				orderView.idx = i;
				orderViews.Add(orderView);
			}

			recipeDetails = GetComponentInChildren<JuiceRecipeDetailsView>();
			recipeDetails.turnOn = true;

			flyJuice = genericView.GetComponent<Image>("flyJuice");
		}

		[UsedImplicitly]
		protected override void Start()
		{
			base.Start();
			
			recipeDetails.turnOn = false;
		}

		[UsedImplicitly]
		void Update()
		{
			// Slot 0's icon is active only when SetOrders displayed at least one order, so the
			// callback runs every frame just while orders are shown.
			if (orderViews[0].icon.gameObject.activeSelf)
			{		
				if (UpdateOrdersCallback != null)
					UpdateOrdersCallback();
				else
					Debug.LogError("MakeJuiceView UpdateOrdersCallback == NULL");
			}
		}

		void SetOrders(IReadOnlyList<JuiceOrderLogic> list)
		{
			// Example: 5 orders with 3 slots available display 3; 1 order with 3 slots displays 1.
			int displayCount = Math.Min(list.Count, orderSlotsAvailable);

			for (int i = 0; i < orderViews.Count; i++)
			{
				// Slots up to and including index orderSlotsAvailable stay visible, and the first
				// locked one carries the unlock button: with 3 available, indices 0-2 are open, 3
				// shows the price button, 4-5 are hidden.
				orderViews[i].btnUnlock.gameObject.SetActive(i >= orderSlotsAvailable);
				orderViews[i].gameObject.SetActive(i <= orderSlotsAvailable);
				orderViews[i].txtUnlockPrice.text = orderSlotUnlockPrice.ToString();
			}
			
			for (int i = 0; i < orderViews.Count; i++)
			{
				MakeJuiceOrderItemView item = orderViews[i];
				
				item.icon.gameObject.SetActive(i < displayCount);
				
				item.btn.gameObject.SetActive(i < displayCount);
				item.transform.localScale = new Vector3(1,1,1);
				if (i < displayCount)
				{
					JuiceOrderLogic order = list[i];
					StorableType type = list[i].Type;
					float secondsLeft = order.TimeLeft;

					item.icon.sprite = Storable.GetIcon(type);

					item.btnSkip.gameObject.SetActive(secondsLeft > 0f);
					if (secondsLeft > 0f)
					{
						// Among unfinished orders only index 0 gets a timer, a skip cost and the
						// enlarged scale; later unfinished ones hide their timer, skip and main
						// buttons.
						if (i > 0)
						{
							item.txtTimer = string.Empty;
							item.btnSkip.gameObject.SetActive(false);
							item.btn.gameObject.SetActive(false);
						}
						else
						{
							item.txtTimer = PrintHelper.GetTimeString(order.Time.SecondsToFinish);
							item.txtSkipCost = order.SkipCost?.value ?? 0;
							item.transform.localScale = new Vector3(1.1f,1.1f,1.1f);
						}
					}
					else
					{
						item.txtTimer = MyGym.Data.Loc.Get("idReady");
					}
				}
				else
				{
					item.txtTimer = string.Empty;
					item.btnSkip.gameObject.SetActive(false);
				}
			}
		}
		
		protected override void OnShow()
		{
			OnUpdateContentOnShow_Callback?.Invoke();
			OnShow_Callback?.Invoke();
            OnShowHandler?.Invoke();

			// The getters close over the storage and tutorial instances resolved here, so
			// UpdateStorageInfo and OnClaimJuice need OnShow to have run first. Example: 12 stored
			// with capacity 50 gives the text 12/50.
			var b = GameObject.FindObjectOfType<GUIRoot>().Binder;
			IStorage storage = b.GetInstance<IStorage>();
			storageInfoGetter = () => string.Format("{0}/{1}", storage.CountTotal, storage.Capacity);
			storageCapacityGetter = () => storage.Capacity;
			
			LogicTutorial tut = b.GetInstance<LogicTutorial>();
			storageButtonEnableGetter = () => !tut.IsAnyTutorialRunning;

			genericView.SetActive("flyJuice", false);

			genericView.SetText("storageText", storageInfoGetter());
			genericView.GetComponent<Button>("btnStorageHud").enabled = storageButtonEnableGetter();
			genericView.SetSliderValue("storageBar", storageCapacityGetter());
		}

		public override WindowType Type => new MakeJuice();
		
		public int GetIndexOfDraggable(GameObject obj)
		{
			for (int i = 0; i < recipes.Count; i++)
				if (recipes[i].imgObj == obj)
					return i;
			return -1;
		}

		public void SubscribeOnDrop(Action val)
		{
			// The window is hidden when its presenter subscribes.
			JuiceDropHandler a = GetComponentInChildren<JuiceDropHandler>(true);
			// Only the first handler found gets the callback, and assigning replaces any earlier
			// one.
			a.OnDropCallback = val;
		}

		public void SubscribeOnDrag(Action begin, Action end)
		{
			// Hidden too when its presenter subscribes.
			var a = GetComponentsInChildren<JuiceDragHandler>(true);
			foreach (var handler in a)
			{
				handler.OnDragBeginCallback = begin;
				handler.OnDragEndCallback = end;
			}
		}
		
		public void OnDragBegin(int index)
		{
			recipeDetails.turnOn = true;
			// Parenting the details panel to the dragged item at zero local offset makes it follow
			// the drag.
			recipeDetails.transform.SetParent(JuiceDragHandler.itemBeingDragged.transform, false);
			recipeDetails.transform.localPosition = Vector3.zero;

			// Only the first call of a drag with a valid index opens the placeholder at the tile's
			// sibling slot and lifts the tile's parent into Recepies, keeping its world position;
			// OnDragEnd moves it back.
			if (index >= 0 && !genericView.GetActive("EmptyFrame"))
			{
				genericView.SetActive("EmptyFrame", true);
				genericView.GetTransform("EmptyFrame", false).SetSiblingIndex(index);
				
				JuiceDragHandler.itemBeingDragged.transform.parent.SetParent(genericView.GetTransform("Recepies", false),true);
			}

			// Orders stop catching raycasts until OnDragEnd turns them back on, so the two calls
			// must pair.
			ordersCanvas.blocksRaycasts = false;
		}

		public void OnDragEnd()
		{
			recipeDetails.turnOn = false;
			genericView.SetActive("EmptyFrame", false);
			// The tile returns to itemsHolder at its recorded sibling index; the static state is
			// then reset, so a later drag starts with no item and index -1.
			if (JuiceDragHandler.itemDraggedIndex >= 0 && JuiceDragHandler.itemBeingDragged != null)
			{
				JuiceDragHandler.itemBeingDragged.transform.parent.SetParent(genericView.GetTransform("itemsHolder", false),true);
				JuiceDragHandler.itemBeingDragged.transform.parent.SetSiblingIndex(JuiceDragHandler.itemDraggedIndex);
			}
			
			JuiceDragHandler.itemBeingDragged = null;
			ordersCanvas.blocksRaycasts = true;
			JuiceDragHandler.itemDraggedIndex = -1;
		}

		public void UpdateArrows(IEnumerable<JuiceOrderLogic> list)
		{
			int displayCount = Math.Min(list.Count(), orderSlotsAvailable);
			bool firstArrow = false;

			for (int i = 0; i < orderViews.Count; i++)
			{
				// Only the first free unlocked slot gets an arrow, and only during a drag: 2
				// orders and 4 slots light index 2, while a full queue or no drag lights none.
				if (i >= displayCount && i < orderSlotsAvailable && !firstArrow && JuiceDragHandler.itemBeingDragged != null)
				{
					orderViews[i].orderArrowEnable = true;
					firstArrow = true;
				}
				else
				{
					orderViews[i].orderArrowEnable = false;
				}
			}
		}

		public JuiceDragHandler GetDragHandler(int index)
		{
			return recipes[index].dragHandler;
		}

		public void OnClaimJuice(int index)
		{
			// The flying icon copies the order's sprite, starts at the slot and moves to the
			// storage button over one second; on arrival it hides and refreshes the storage text,
			// not the bar.
			flyJuice.sprite = orderViews[index].icon.sprite;

			GameObject go = flyJuice.gameObject;
			go.SetActive(true);
			go.transform.position = orderViews[index].transform.position;
			
			Transform goal = genericView.GetTransform("btnStorageHud", false);
			LeanTween
				.move(go, goal, 1f)
				.setEase(LeanTweenType.easeInCubic)
				.setOnComplete(() =>
				{
					go.SetActive(false);
					genericView.SetText("storageText", storageInfoGetter());
				});
		}

		public void UpdateStorageInfo()
		{
			genericView.SetText("storageText", storageInfoGetter());
			genericView.SetSliderValue("storageBar", storageCapacityGetter());
		}
	}
}
