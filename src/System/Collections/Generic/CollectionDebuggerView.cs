namespace System.Collections.Generic
{
    /// <summary>
    /// Debugger display proxy that shows a collection's contents as a flat array.
    /// </summary>
    sealed class CollectionDebuggerView<T>
    {
        readonly ICollection<T> c;

        public CollectionDebuggerView(ICollection<T> col)
        {
            c = col;
        }

        /// <summary>
        /// RootHidden lists the array elements directly, with no Items node.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.RootHidden)]
        public T[] Items
        {
            get
            {
                // Each read takes a fresh copy, sized from Count at that moment.
                T[] items = new T[c.Count];
                c.CopyTo(items, 0);
                return items;
            }
        }
    }

    sealed class CollectionDebuggerView<T, U>
    {
        readonly ICollection<KeyValuePair<T, U>> c;

        public CollectionDebuggerView(ICollection<KeyValuePair<T, U>> col)
        {
            c = col;
        }

        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.RootHidden)]
        public KeyValuePair<T, U>[] Items
        {
            get
            {
                KeyValuePair<T, U>[] items = new KeyValuePair<T, U>[c.Count];
                c.CopyTo(items, 0);
                return items;
            }
        }
    }
}
