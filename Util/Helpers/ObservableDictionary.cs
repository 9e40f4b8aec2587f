/*
 * Wraps a private Dictionary, passing reads straight through. CollectionChanged is raised after
 * Add and Clear, which are the only members that change the contents. There is no remover or
 * setter, so each entry stays until Clear.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace Util.Helpers
{
  /// <summary>
  /// Dictionary that reports changes through CollectionChanged.
  /// </summary>
  public class ObservableDictionary<TKey, TValue> : IEnumerable<KeyValuePair<TKey, TValue>>, INotifyCollectionChanged
  {
    private readonly Dictionary<TKey, TValue> mItems = new Dictionary<TKey, TValue>();

    public event NotifyCollectionChangedEventHandler CollectionChanged;

    /// <summary>
    /// The indexer is read-only and throws KeyNotFoundException for an absent key; check
    /// ContainsKey first.
    /// </summary>
    public TValue this[TKey key] => mItems[key];

    public int Count => mItems.Count;

    public Dictionary<TKey, TValue>.KeyCollection Keys => mItems.Keys;

    public Dictionary<TKey, TValue>.ValueCollection Values => mItems.Values;

    public void Add(TKey key, TValue value)
    {
      // A duplicate key makes Dictionary.Add throw here, before the event, so listeners hear
      // nothing.
      mItems.Add(key, value);
      // The notification carries the new pair as the changed item, with no index.
      CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, new KeyValuePair<TKey, TValue>(key, value)));
    }

    public bool ContainsKey(TKey key) => mItems.ContainsKey(key);

    public void Clear()
    {
      mItems.Clear();
      // Reset carries no items, so listeners must re-read the whole dictionary.
      CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
    }

    public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator() => mItems.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
  }
}
