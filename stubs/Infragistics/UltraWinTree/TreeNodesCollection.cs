// Stand-in for Infragistics.Win.UltraWinTree.TreeNodesCollection and SelectedNodesCollection: the child nodes of a tree or node, and the selection.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Infragistics.Win.UltraWinTree
{
    /// <summary>
    /// The child nodes of a node (or the root nodes of a tree), by index or key.
    /// </summary>
    public class TreeNodesCollection : IEnumerable<UltraTreeNode>
    {
        private readonly List<UltraTreeNode> nodes = new List<UltraTreeNode>();
        private readonly UltraTreeNode parentNode;
        private readonly UltraTree tree;

        internal TreeNodesCollection(UltraTreeNode parentNode)
        {
            this.parentNode = parentNode;
        }

        internal TreeNodesCollection(UltraTree tree)
        {
            this.tree = tree;
        }

        /// <summary>
        /// The tree these nodes are in; null while their parent is not in a tree.
        /// </summary>
        internal UltraTree Tree
        {
            get { return tree ?? (parentNode == null ? null : parentNode.Control); }
        }

        public int Count
        {
            get { return nodes.Count; }
        }

        public UltraTreeNode this[int index]
        {
            get { return nodes[index]; }
        }

        public UltraTreeNode this[string key]
        {
            get
            {
                UltraTreeNode node = nodes.Find(n => n.Key == key);
                if (node == null)
                {
                    throw new KeyNotFoundException("No node with key " + key);
                }
                return node;
            }
        }

        public int IndexOf(UltraTreeNode node)
        {
            return nodes.IndexOf(node);
        }

        /// <summary>
        /// Add(key, text) and Insert do not check for duplicate keys, so a key already used
        /// elsewhere in the tree is accepted here. The Infragistics tree requires node keys to be
        /// unique across the whole tree and throws on a duplicate. In this stub, the string indexer
        /// returns the first node in this collection that has the key.
        /// </summary>
        public UltraTreeNode Add(string key, string text)
        {
            return Add(new UltraTreeNode(key, text));
        }

        /// <summary>
        /// Adds the node at the end, moving it from the collection it was in.
        /// </summary>
        public UltraTreeNode Add(UltraTreeNode node)
        {
            Insert(nodes.Count, node);
            return node;
        }

        public void AddRange(UltraTreeNode[] newNodes)
        {
            foreach (UltraTreeNode node in newNodes)
            {
                Add(node);
            }
        }

        public void Insert(int index, UltraTreeNode node)
        {
            if (node.ParentNodesCollection != null)
            {
                node.ParentNodesCollection.Remove(node);
            }
            node.Parent = parentNode;
            node.ParentNodesCollection = this;
            nodes.Insert(Math.Min(index, nodes.Count), node);
            UltraTree owner = Tree;
            if (owner != null)
            {
                owner.OnNodeAdded(node);
            }
        }

        public void Remove(UltraTreeNode node)
        {
            if (!nodes.Remove(node))
            {
                return;
            }
            UltraTree owner = Tree;
            if (owner != null)
            {
                owner.OnNodeRemoved(node);
            }
            node.Parent = null;
            node.ParentNodesCollection = null;
        }

        public void RemoveAt(int index)
        {
            Remove(nodes[index]);
        }

        public void Clear()
        {
            UltraTree owner = Tree;
            foreach (UltraTreeNode node in nodes.ToArray())
            {
                if (owner != null)
                {
                    owner.OnNodeRemoved(node);
                }
                node.Parent = null;
                node.ParentNodesCollection = null;
            }
            nodes.Clear();
        }

        public IEnumerator<UltraTreeNode> GetEnumerator()
        {
            return ((IEnumerable<UltraTreeNode>)nodes.ToArray()).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// Selected nodes, in the order they were selected.
    /// </summary>
    public class SelectedNodesCollection : IEnumerable<UltraTreeNode>
    {
        private readonly List<UltraTreeNode> nodes;

        internal SelectedNodesCollection(IEnumerable<UltraTreeNode> nodes)
        {
            this.nodes = new List<UltraTreeNode>(nodes);
        }

        public int Count
        {
            get { return nodes.Count; }
        }

        public UltraTreeNode this[int index]
        {
            get { return nodes[index]; }
        }

        public bool Contains(UltraTreeNode node)
        {
            return nodes.Contains(node);
        }

        public IEnumerator<UltraTreeNode> GetEnumerator()
        {
            return nodes.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
