// Stand-in for Photon PUN (which plays a one-client, in-process game server here): the property
// table of rooms and players, a dictionary whose indexer answers null for a missing key.
using System.Collections.Generic;
using System.Linq;

namespace ExitGames.Client.Photon
{
    public class Hashtable : Dictionary<object, object>
    {
        public new object this[object key]
        {
            get => TryGetValue(key, out var value) ? value : null;
            set => base[key] = value;
        }

        /// <summary>Merges properties as the server does: a null value removes its key.</summary>
        internal void Merge(Hashtable changes)
        {
            if (changes == null) return;
            foreach (var change in changes.ToArray())
                if (change.Value == null) Remove(change.Key);
                else base[change.Key] = change.Value;
        }
    }
}
