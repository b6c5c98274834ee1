  /*
   * Shows Santa and a tappable overhead icon once the game has started, and opens the Santa window
   * when that icon is tapped. Santa's visibility follows SantaAppearanceCondition at that moment,
   * and the icon is built only in main mode.
   */
  using JetBrains.Annotations;
  using GalraLio.MyGym.Core.Strange.Signals;
  using GalraLio.MyGym.Logic.Core;
  using GalraLio.MyGym.View.UI;
  using GalraLio.MyGym.View.UI.OverheadUI;
  using UnityEngine;
 
  namespace GalraLio.MyGym.Addons.Xmas.Santa
  {
     public class SantaView:strange.extensions.mediation.impl.View
		{
			[SerializeField, EditorAssigned]
			public Transform iconAnchor;
			[SerializeField, EditorAssigned]
			protected OverheadUIIcon iconPrefab;

			[Inject]
			public WindowRequestSignal WindowRequestSignal { get; set; }

			[Inject]
			public SantaAppearanceCondition SantaAppearanceCondition { get; set; }

			[Inject]
			public GameStarted GameStarted { get; set; }

			[Inject]
			public Game Game { get; set; }

			public OverheadIconInstanceHolder iconHolder { get; private set; }

			protected override void Start()
			{
				base.Start();
				// AddOnce runs the check a single time, on the first GameStarted dispatch after
				// Start, so later changes to the condition are not picked up here.
				GameStarted.AddOnce(ShowOrHideSanta);
			}

			private void ShowOrHideSanta(bool isInitialSave)
			{
				gameObject.SetActive(SantaAppearanceCondition.IsTrue);

				if (!SantaAppearanceCondition.IsTrue)
					return;

				// Outside main mode Santa stays visible but gets no icon, so there is nothing to
				// tap.
				if (!Game.IsInMainMode) // can appear in exploration mode
					return;

				var instanceHolder = new OverheadIconInstanceHolder<OverheadUIIcon>(iconPrefab);
				// The anchor position is copied once because Vector3 is a struct, so moving the
				// anchor later does not move the icon.
				instanceHolder.icon.worldPositionProvider = new FixedWorldPositionProvider(iconAnchor.position);

				instanceHolder.instance.gameObject.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(OnTap);
				instanceHolder.instance.gameObject.SetActive(true);

				iconHolder = instanceHolder;
			}

			public void OnTap()
			{
				// Both conditions are checked again on tap because they can change after the icon
				// was created.
				if (SantaAppearanceCondition.IsTrue && Game.IsInMainMode)
					WindowRequestSignal.Dispatch(new View.UI.WindowTypes.Santa());
			}
		}
  }
