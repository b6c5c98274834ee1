/*
 * Provides the base types for presenters. BasePresentationCommon finds the GUI root by object name
 * and caches it, and each nested presentation and BasePresenter holds its own copy of it.
 * BasePresenter adds injected services and lazily fetches interaction providers from components on
 * its own GameObject.
 */
using strange.extensions.injector.api;
using strange.extensions.mediation.impl;
using GalraLio.MyGym;
using GalraLio.MyGym.Core.Analytics;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Logic.FacadesBase;
using GalraLio.MyGym.Presentation.Providers;
using GalraLio.MyGym.View.UI;
using UnityEngine;

namespace GalraLio.MyGym.Presentation.Base
{
	public struct BasePresentationCommon
	{
		GUIRoot _gui;
		public GUIRoot gui { get { return GetGUI (); } }

		GUIRoot GetGUI ()
		{
			// The result is cached only when the lookup finds something, so a null result means
			// the search runs again on the next access.
			if (_gui != null)
				return _gui;

			_gui = UnityEngine.GameObjectExtension.FindComponent<GUIRoot> ("_GUIRoot");
			return _gui;
		}
	}

	public class BasePresentationNested<TParentPresentationFacade> 
        where TParentPresentationFacade : BasePresenter
	{
		/// <summary>
		/// A mutable struct field, so the cache written by GetGUI stays in this field.
		/// </summary>
		BasePresentationCommon basePresentationCommon = new BasePresentationCommon();

		public GUIRoot gui { get { return basePresentationCommon.gui; } }
		public TParentPresentationFacade parent { get; protected set; }
	}
	
	public class BasePresentationNested<TLogicNested, TParentPresentationFacade> : 
        BasePresentationNested<TParentPresentationFacade>
		where TLogicNested : BaseLogicNested
		where TParentPresentationFacade : BasePresenter
	{
		/// <summary>
		/// Nested presentations get their logic object and parent presenter through the constructor
		/// rather than by injection.
		/// </summary>
		protected TLogicNested logic;

		public BasePresentationNested (TLogicNested logic, TParentPresentationFacade parentFacade)
		{
			this.logic = logic;
			this.parent = parentFacade;
		}
	} 

    public class BasePresenter : strange.extensions.mediation.impl.View
    {
        [Inject]
        public WindowWithOptionsRequest WindowWithOptionsRequest { get; set; }
        
        [Inject]
        public IAnalytics Analytics { get; set; }
        
        [Inject]
		public IInjectionBinder Binder { get; set; }
		
		/// <summary>
		/// Each presenter keeps its own cache, so the first access on each one does its own search.
		/// </summary>
		BasePresentationCommon basePresentationCommon = new BasePresentationCommon();
		protected GUIRoot gui => basePresentationCommon.gui;
		
		// Providers
		private IClubInteractionProvider _clubInteractionProvider;
		
		private ICharacterInteractionProvider _characterInteractionProvider;
		
		private IEquipmentInteractionProvider _equipmentInteractionProvider;
		
		private IQuestsInteractionProvider _questsInteractionProvider;

		private IAdsInteractionProvider _adsInteractionProvider;
		
		private IPlayerProfileInteractionProvider _playerProfileInteractionProvider;
	
		public IClubInteractionProvider clubInteractionProvider => LazyGet(ref _clubInteractionProvider);

		public ICharacterInteractionProvider characterInteractionProvider => LazyGet(ref _characterInteractionProvider);
		
		public IEquipmentInteractionProvider equipmentInteractionProvider => LazyGet(ref _equipmentInteractionProvider);

		public IQuestsInteractionProvider questsInteractionProvider => LazyGet(ref _questsInteractionProvider);

		public IAdsInteractionProvider AdsInteractionProvider => LazyGet(ref _adsInteractionProvider);
		
		/// <summary>
		/// The method and the property below share the same cached field.
		/// </summary>
		public IPlayerProfileInteractionProvider GetPlayerProfileInteractionProvider()
		{
			return LazyGet(ref _playerProfileInteractionProvider);
		}

		public IPlayerProfileInteractionProvider playerProfileInteractionProvider => LazyGet(ref _playerProfileInteractionProvider);

		T LazyGet<T>(ref T link) where T: class
		{
			if (link != null)
				return link;

			// A null result is not stored as found, so the component lookup is repeated on the
			// next access.
			link = gameObject.GetComponent<T>();
			return link;
		}
	}
}
