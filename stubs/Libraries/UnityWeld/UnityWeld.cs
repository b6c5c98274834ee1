// Stands in for Unity-Weld (UnityWeld.Binding): the [Binding] marker and ObservableList<T>, a list
// that raises CollectionChanged for every change (Add, AddRange, Insert, Remove, RemoveAt, set, Clear).
// The bindings themselves live in prefabs, so nothing here binds views.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace UnityWeld.Binding
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Method | AttributeTargets.Event)]
    public class BindingAttribute : Attribute
    {
    }

    public class ObservableList<T> : IList<T>, INotifyCollectionChanged
    {
        private readonly List<T> items;

        public ObservableList()
        {
            items = new List<T>();
        }

        public ObservableList(IEnumerable<T> collection)
        {
            items = new List<T>(collection);
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public int Count
        {
            get { return items.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public T this[int index]
        {
            get { return items[index]; }
            set
            {
                T old = items[index];
                items[index] = value;
                Raise(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, value, old, index));
            }
        }

        public void Add(T item)
        {
            items.Add(item);
            Raise(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, items.Count - 1));
        }

        /// <summary>Adds the items in order and raises one change for all of them.</summary>
        public void AddRange(IEnumerable<T> collection)
        {
            var added = new List<T>(collection);
            if (added.Count == 0)
            {
                return;
            }

            int start = items.Count;
            items.AddRange(added);
            Raise(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, added, start));
        }

        public void Insert(int index, T item)
        {
            items.Insert(index, item);
            Raise(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, index));
        }

        public bool Remove(T item)
        {
            int index = items.IndexOf(item);
            if (index < 0)
            {
                return false;
            }

            RemoveAt(index);
            return true;
        }

        public void RemoveAt(int index)
        {
            T item = items[index];
            items.RemoveAt(index);
            Raise(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item, index));
        }

        public void Clear()
        {
            items.Clear();
            Raise(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        public bool Contains(T item)
        {
            return items.Contains(item);
        }

        public int IndexOf(T item)
        {
            return items.IndexOf(item);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            items.CopyTo(array, arrayIndex);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return items.GetEnumerator();
        }

        private void Raise(NotifyCollectionChangedEventArgs args)
        {
            CollectionChanged?.Invoke(this, args);
        }
    }
}
