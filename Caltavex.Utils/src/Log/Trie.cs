using System.Collections.Generic;

namespace Caltavex.Utils.Log
{
    /// <summary>
    /// A tree of values keyed by sequences of keys: each node is reached from the root by the
    /// keys of its path and holds a value. Nodes may be looked up and added from several threads.
    /// </summary>
    public class Trie<TKey, TValue>
    {
        /// <summary>
        /// A node: its value and the child nodes by key.
        /// </summary>
        public class Node<TNodeKey, TNodeValue>
        {
            private readonly Dictionary<TNodeKey, Node<TNodeKey, TNodeValue>> children_ = new Dictionary<TNodeKey, Node<TNodeKey, TNodeValue>>();

            /// <summary>The node's value (default until set).</summary>
            public TNodeValue Value { get; set; }

            /// <summary>
            /// Finds the child of the key, made (with a default value) when missing and
            /// <paramref name="create"/> is set; false when there is no such child.
            /// </summary>
            public bool GetNextNode(TNodeKey key, bool create, out Node<TNodeKey, TNodeValue> next)
            {
                lock (children_)
                {
                    if (!children_.TryGetValue(key, out next) && create)
                    {
                        children_[key] = next = new Node<TNodeKey, TNodeValue>();
                    }
                    return next != null;
                }
            }

            /// <summary>Drops every node below this one.</summary>
            public void RemoveChildNodes()
            {
                lock (children_)
                {
                    children_.Clear();
                }
            }
        }

        /// <summary>The node of the empty key sequence.</summary>
        public Node<TKey, TValue> Root { get; } = new Node<TKey, TValue>();
    }
}
