using System;
using System.Collections.Generic;

namespace VallaTra.Utils
{
    /// <summary>
    /// A list that raises Added and Removed when items are added or removed through it, so
    /// listeners (player stats, the consort spawner) follow the family list at once.
    /// </summary>
    [Serializable]
    public class ObservableList<T> : List<T>
    {
        public event Action Added;
        public event Action Removed;

        public new void Add(T item)
        {
            base.Add(item);
            Added?.Invoke();
        }

        public new void AddRange(IEnumerable<T> collection)
        {
            base.AddRange(collection);
            Added?.Invoke();
        }

        public new bool Remove(T item)
        {
            bool removed = base.Remove(item);
            if (removed)
            {
                Removed?.Invoke();
            }
            return removed;
        }
    }
}
