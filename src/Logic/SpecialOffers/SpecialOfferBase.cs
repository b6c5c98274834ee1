/*
 * Runs one special offer through its states using triggers. Start subscribes by the current state:
 * in Waiting to every condition; once all have fired, the offer raises ActivationRequested and
 * waits for its owner to call ApproveActivation, which enters Activated and subscribes to the
 * limit. When the limit fires the offer becomes Outdated, and Purchase makes it Purchased; both
 * raise OfferComplete. Each state change is dispatched through the injected signal, and injection
 * must come before Start because triggers are prepared with Binder.
 */
using System;
using System.Linq;
using strange.extensions.injector.api;
using GalraLio.MyGym.Core.IAP;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Logic.Common.Triggers;
using UnityEngine;

namespace GalraLio.MyGym.Logic.SpecialOffers
{
	public abstract class SpecialOfferBase
	{
		protected SpecialOfferBase(SpecialOfferState state)
		{
			State = state;
		}

		[Inject]
		public IInjectionBinder Binder { get; set; }

		[Inject]
		public SpecialOfferStateChanged SpecialOfferStateChanged { get; set; }

		[Inject]
		public IIapStore IapStore { get; set; }

		public SpecialOfferState State { get; private set; }
		public bool IsActive => State == SpecialOfferState.Activated;
		public bool IsSuspended => State == SpecialOfferState.Suspended;
		public abstract string Id { get; }
		public abstract OfferType Type { get; }
		public bool IsAvailableForThisBuild
		{
			get
			{
				// Both bounds are optional and inclusive. With MaxVersion "2.0", a 2.1 build
				// returns false, and a null bound sets no limit on that side.
				var version = new Utils.ExtendedVersion(Application.version).ToVersion();
				if (MaxVersion != null && version > new Version(MaxVersion))
				{
					return false;
				}

				if (MinVersion != null && version < new Version(MinVersion))
				{
					return false;
				}

				return true;
			}
		}
		public abstract string MaxVersion { get; }
		public abstract string MinVersion { get; }
		public abstract Trigger Limit { get; }
		public abstract System.Collections.Generic.List<Trigger> Conditions { get; }

		public event System.Action<SpecialOfferBase> ActivationRequested;
		public event System.Action<SpecialOfferBase> OfferComplete;

		protected void InvokeActivationRequested()
		{
			ActivationRequested?.Invoke(this);
		}

		protected void InvokeOfferComplete()
		{
			OfferComplete?.Invoke(this);
		}

		public void ApproveActivation()
		{
			ChangeState(SpecialOfferState.Activated);
		}

		public void Suspend()
		{
		}

		public void Unsuspend()
		{
		}
		public void Purchase()
		{
			// Purchased has no case in OnStateChanged, so nothing new is subscribed after this
			// change.
			Limit.Dispose();
			ChangeState(SpecialOfferState.Purchased);
			InvokeOfferComplete();
		}

		public void Start()
		{
			OnStateChanged();
		}

		private void OnStateChanged()
		{
			// Only Activated and Waiting subscribe to anything, so an offer restored as Purchased
			// or Outdated stays idle after Start.
			switch (State)
			{
				case SpecialOfferState.Activated:
					SubscribeTo(new System.Collections.Generic.List<Trigger> {Limit}, OnLimitExceeded);
					break;
				case SpecialOfferState.Waiting:
					SubscribeTo(Conditions, OnConditionTriggered);
					break;
			}
		}

		private void ChangeState(SpecialOfferState state)
		{
			State = state;
			OnStateChanged();
			SpecialOfferStateChanged.Dispatch(this, State);
		}

		private void OnConditionTriggered()
		{
			// Conditions fire one by one, and activation is requested only when all of them report
			// HasTriggered. Unsubscribing them here keeps later firings from requesting it again.
			if (Conditions.All(trigger => trigger.HasTriggered))
			{
				foreach (var condition in Conditions)
				{
					condition.Dispose();
					condition.Triggered -= OnConditionTriggered;
				}

				InvokeActivationRequested();
			}
		}

		private void OnLimitExceeded()
		{
			Limit.Dispose();
			Limit.Triggered -= OnLimitExceeded;
			ChangeState(SpecialOfferState.Outdated);
			InvokeOfferComplete();
		}

		private void SubscribeTo(System.Collections.Generic.List<Trigger> triggers, Action onTriggered)
		{
			foreach (var trigger in triggers)
			{
				trigger.Prepare(Binder);
				trigger.Triggered += onTriggered;
			}

			// Check runs only after every trigger is prepared and subscribed, so a trigger that is
			// already satisfied reaches a handler that is already attached.
			triggers.ForEach(trigger => { trigger.Check(); });
		}

		public void Dispose()
		{
			foreach (var condition in Conditions)
			{
				condition.Reset();
			}
			Limit.Reset();
		}
	}
}
