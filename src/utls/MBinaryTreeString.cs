/*
 * Stores values under string names in an unbalanced binary tree ordered only by each name's first
 * character. A name whose first character is less than or equal to a node's goes left, and a
 * greater one goes right. Add, Contains, the indexer, Find, FindKey and Remove all walk that same
 * path while comparing full names for equality, so names sharing a first letter form a
 * left-leaning chain. Nodes are public Key objects linked by Left, Right and parent. Names must be
 * non-empty, because Name[0] is read.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace utls
{
    public class MBinaryTreeString<T>
    {
        public MBinaryTreeString() { }
        /// <summary>
        /// Null until the first Add; Remove sets it back to null when the only node is removed.
        /// </summary>
        public Key root;

        public void Add(string Name, T Value)
        {
            Key leaf = new Key(Name, Value);
            if (root != null)
            {
                Add(leaf, root);
            }
            else
            {
                this.root = leaf;
            }
        }

        /// <summary>
        /// There is no duplicate check: an existing name is inserted again on the same path, and
        /// lookups return whichever node they meet first. Adding "ab" then "ax" makes "ax" the left
        /// child of "ab", since 'a' &gt;= 'a'.
        /// </summary>
        private void Add(Key leaf, Key parent)
        {
            if (parent == null || leaf == null)
                return;
            else
            {
                int pIndexable = parent.Name[0];
                int lIndexable = leaf.Name[0];

                if (pIndexable >= lIndexable)
                {
                    if (parent.Left != null)
                        Add(leaf, parent.Left);
                    else
                    {
                        parent.Left = leaf;
                        leaf.parent = parent;
                    }
                }
                else
                {
                    if (parent.Right != null)
                        Add(leaf, parent.Right);
                    else
                    {
                        parent.Right = leaf;
                        leaf.parent = parent;
                    }
                }
            }
        }

        public bool Contains(string Name)
        {
            if (root == null)
                return false;

            return Contains(Name, root);
        }

        private bool Contains(string Name, Key leaf)
        {
            if (leaf.Name == Name)
            {
                return true;
            }
            else
            {
                int pIndexable = Name[0];
                int lIndexable = leaf.Name[0];

                if (pIndexable <= lIndexable)
                {
                    if (leaf.Left != null)
                        return Contains(Name, leaf.Left);
                }
                else
                {
                    if (leaf.Right != null)
                        return Contains(Name, leaf.Right);
                }
            }
            return false;
        }

        /// <summary>
        /// Cuts from the last "(Instance)" to the end before searching, so "Mat (Instance)" is
        /// looked up as "Mat " with the space kept.
        /// </summary>
        public bool ContainsKeyForMaterial(string Name)
        {
            if (root == null)
                return false;

            //[NGUI bugfix, NGUI当在preview上时， 材质名并没有增加从prefab上染色过来的ID]
            if (Name.Contains("(Instance)"))
                Name = Name.Remove(Name.LastIndexOf("(Instance)"));

            return Contains(Name, root);
        }

        /// <summary>
        /// 通过本类创建的二叉树，其中的Name不可以重复
        /// </summary>
        /// <param name="Name"></param>
        /// <returns></returns>
        public T this[string Name]
        {
            get
            {
                if (root == null)
                    return default(T);
                else
                    return Find(Name, root);
            }
            // Setting a name that is not in the tree does nothing; only Add creates nodes.
            set
            {
                if (root == null)
                    return;
                else
                {
                    Key key = FindKey(Name, root);
                    if (key != null)
                        key.Value = value;
                }
            }
        }

        private T Find(string Name, Key leaf)
        {
            if (leaf.Name == Name)
            {
                return leaf.Value;
            }
            else
            {
                int pIndexable = Name[0];
                int lIndexable = leaf.Name[0];

                if (pIndexable <= lIndexable)
                {
                    if (leaf.Left != null)
                        return Find(Name, leaf.Left);
                }
                else
                {
                    if (leaf.Right != null)
                        return Find(Name, leaf.Right);
                }
            }
            return default(T);
        }

        private Key FindKey(string Name, Key leaf)
        {
            if (leaf.Name == Name)
            {
                return leaf;
            }
            else
            {
                int pIndexable = Name[0];
                int lIndexable = leaf.Name[0];

                if (pIndexable <= lIndexable)
                {
                    if (leaf.Left != null)
                        return FindKey(Name, leaf.Left);
                }
                else
                {
                    if (leaf.Right != null)
                        return FindKey(Name, leaf.Right);
                }
            }
            return null;
        }

        public bool Remove(string Name)
        {
            if (root == null)
                return false;

            return Remove(Name, root);
        }

        /// <summary>
        /// A non-root match is cut from its parent, and its Right and Left subtrees are re-inserted
        /// from the root, each placed whole by its top node's first character. A root match
        /// promotes the right child to root and adds the left subtree under it, or promotes the
        /// left child when there is no right one.
        /// </summary>
        private bool Remove(string Name, Key leaf)
        {
            if (leaf.Name == Name)
            {
                if (leaf.parent != null)
                {
                    //has parent
                    if (leaf.parent.Left == leaf)
                    {
                        leaf.parent.Left = null;
                    }
                    else
                    {
                        leaf.parent.Right = null;
                    }

                    //Merge operater. merge the children of leaf to the parent of leaf
                    //--- Or treenodes will lose
                    if (leaf.Right != null)
                        Add(leaf.Right, root);

                    if (leaf.Left != null)
                        Add(leaf.Left, root);
                }
                else
                {
                    Key subroot = null;

                    //Merge children
                    if (leaf.Right != null)
                    {
                        leaf.Right.parent = null;
                        subroot = leaf.Right;//先执行Right，则优先以Right为根结点位置
                    }

                    if (leaf.Left != null)
                    {
                        leaf.Left.parent = null;
                        if (subroot != null)
                            Add(leaf.Left, subroot);
                        else
                            subroot = leaf.Left;
                    }

                    this.root = subroot;
                }
                leaf = null;
                return true;
            }
            else
            {
                int pIndexable = Name[0];
                int lIndexable = leaf.Name[0];

                if (pIndexable <= lIndexable)
                {
                    if (leaf.Left != null)
                        return Remove(Name, leaf.Left);
                }
                else
                {
                    if (leaf.Right != null)
                        return Remove(Name, leaf.Right);
                }
            }
            return false;
        }

        /// <summary>
        /// action中请一定不要委托函数修改这个MBinary
        /// </summary>
        /// <param name="action"></param>
        public void ForEach(Action<T> action)
        {
            if (root == null)
                return;

            ForEach(action, root);
        }

        /// <summary>
        /// Visits in pre-order: the node, then the right subtree, then the left. The order follows
        /// the tree's shape, not sorted names.
        /// </summary>
        private void ForEach(Action<T> action, Key leaf)
        {
            action(leaf.Value);

            if (leaf.Right != null)
                ForEach(action, leaf.Right);

            if (leaf.Left != null)
                ForEach(action, leaf.Left);
        }

        /// <summary>
        /// Tree node. parent lets Remove clear the matching Left or Right slot of the node above.
        /// </summary>
        public class Key
        {
            public string Name;
            public T Value;

            public Key parent;
            public Key Right;
            public Key Left;

            public Key(string name, T value)
            {
                this.Name = name;
                this.Value = value;
            }
        }
    }
}
