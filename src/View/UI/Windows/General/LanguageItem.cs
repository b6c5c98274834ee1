/*
 * Holds the bindable data for one entry in a language list. The constructor copies the localized
 * name from a language config and loads an icon sprite from Resources. When the bound control is
 * pressed, that same config is passed to whatever OnClick callback the owner assigned. The setters
 * raise PropertyChanged only when the value actually changes.
 */
using System;
using System.ComponentModel;
using GalraLio.MyGym.Data;
using UnityEngine;
using UnityWeld.Binding;

namespace GalraLio.MyGym.View.UI.Windows.General
{
    [Binding]
    public class LanguageItem : INotifyPropertyChanged
    {
        private Sprite icon;
        private string name;
        private Action<Loc.LocalizationLanguageItem> onClick;

        [Binding] public Sprite Icon
        {
            get { return icon; }
            set
            {
                // Equal values are skipped, so bindings don't refresh for nothing; a missing
                // sprite leaves Icon null, and that raises nothing if the field is already null.
                if (object.Equals(icon, value))
                    return;
                icon = value;
                OnPropertyChanged(nameof(Icon));
            }
        }

        [Binding] public string Name
        {
            get { return name; }
            set
            {
                // Ordinal comparison means that names differing only by case still count as a
                // change.
                if (string.Equals(name, value, StringComparison.Ordinal))
                    return;
                name = value;
                OnPropertyChanged(nameof(Name));
            }
        }

        public Action<Loc.LocalizationLanguageItem> OnClick
        {
            get { return onClick; }
            set
            {
                if (object.Equals(onClick, value))
                    return;
                onClick = value;
                OnPropertyChanged(nameof(OnClick));
            }
        }


        private Loc.LocalizationLanguageItem config;
        
        public LanguageItem(Loc.LocalizationLanguageItem config)
        {
            this.config = config;
            Name = config.localizedName;
            // Resources.Load returns null when no sprite exists under UI/LanguageIcons/ with this
            // icon id.
            Icon = Resources.Load<Sprite>($"UI/LanguageIcons/{config.iconId}");
        }

        [Binding]
        public void OnPress()
        {
            // Does nothing until OnClick has been assigned.
            OnClick?.Invoke(config);
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            handler?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
