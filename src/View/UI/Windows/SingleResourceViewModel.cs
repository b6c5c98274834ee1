/*
 * Shows one resource as an icon with an amount. The icon is looked up from the resource type, and
 * the amount is text produced by the current formatter. Changing Resource or Formatter also raises
 * notifications for the derived Icon and Amount, so bound views refresh. UpdateAmount swaps in a
 * new resource of the same type, and Callback hands the current resource to whatever action was
 * supplied. Two small formatters turn an amount into plain or prefixed text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using JetBrains.Annotations;
using GalraLio.MyGym.Data.PlayerProfile;
using GalraLio.MyGym.Logic.Storables;
using UnityEngine;
using UnityWeld.Binding;

namespace GalraLio.MyGym.View.UI.Windows
{
    [Binding]
    public class SingleResourceViewModel : IconWithAmountViewModel, INotifyPropertyChanged
    {
        private IAmountFormatter<IResource> formatter;
        private Action<Resource> callbackAction;
        private Resource resource;

        public SingleResourceViewModel(Resource resource)
        {
            Resource = resource;
        }

        public IAmountFormatter<IResource> Formatter
        {
            get { return formatter; }
            set
            {
                if (Equals(formatter, value)) return;
                formatter = value;
                // Amount is derived from the formatter, so it is announced before the formatter
                // itself.
                OnPropertyChanged(nameof(this.Amount));
                OnPropertyChanged(nameof(Formatter));
            }
        }

        [Binding] public override Sprite Icon => Storable.GetIcon(Resource.Type);

        /// <summary>
        /// Formatter must be set before a view reads this, because a null formatter makes the call
        /// throw.
        /// </summary>
        [Binding]
        public override string Amount => Formatter.Format(Resource);

        public Action<Resource> CallbackAction
        {
            get { return callbackAction; }
            set
            {
                if (Equals(callbackAction, value)) return;
                callbackAction = value;
                OnPropertyChanged(nameof(this.CallbackAction));
            }
        }

        public Resource Resource
        {
            get { return resource; }
            // The setter is private, so outside code changes the resource only through the
            // constructor or UpdateAmount.
            private set
            {
                // Default equality for Resource decides whether anything changed; an equal value
                // raises no notifications.
                if (EqualityComparer<Resource>.Default.Equals(resource, value)) return;
                resource = value;
                OnPropertyChanged(nameof(this.Icon));
                OnPropertyChanged(nameof(this.Amount));
                OnPropertyChanged(nameof(this.Resource));
            }
        }

        public void UpdateAmount(int amount)
        {
            // Keeps the type and replaces only the amount, by building a new Resource rather than
            // changing the current one.
            Resource = new Resource(Resource.Type, amount);
        }

        [Binding]
        public void Callback()
        {
            // Does nothing when no action is assigned.
            CallbackAction?.Invoke(Resource);
        }

        [field: NonSerialized] public event PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    public class AmountFormatterSimple : IAmountFormatter<IHasAmount>
    {
        public string Format([NotNull] IHasAmount thing)
        {
            // An amount of 12 becomes "12".
            return thing.Amount.ToString();
        }
    }

    public class PrefixAmountFormatter : IAmountFormatter<IHasAmount>
    {
        private readonly string prefix;

        public PrefixAmountFormatter(string prefix)
        {
            this.prefix = prefix;
        }

        public string Format(IHasAmount thingToFormat)
        {
            // A prefix of "x" and an amount of 3 give "x3"; a null prefix adds nothing to the
            // text.
            return $"{prefix}{thingToFormat.Amount}";
        }
    }
}
