/*
 * Pooled UI tree view. Elements form a tree through Parent and Children, and only expanded
 * branches are flattened into rows. UpdatePanel runs four steps in order: collect the flattened
 * rows, recycle drawers whose element is no longer listed, take drawers from the pool for new
 * rows, then give each shown drawer its row index and position and redraw it. DataStruct holds the
 * drawer prefab, a stack of inactive drawers and the list of active ones. Clicking a drawer's fold
 * button toggles foldout and calls MarkAsDirty on its tree, which reruns the whole update.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TalbevikCor.Security;
using TalbevikCor.Unity;

namespace com.hinxcor.unity.gui
{
    public class TreeViewBehaviour : RectMonoBehaviour
    { }

    [Serializable]
    public class TreeViewElement
    {
        public int ID;
        public string Name;
        public int Index;
        public TreeViewElement Parent;
        public List<TreeViewElement> Children;
        public string ElementType;

        /// <summary>
        /// Not serialized, so the expanded state is not saved and starts false.
        /// </summary>
        [NonSerialized]
        public bool foldout;

        /// <summary>
        /// Counts Parent links up to a null parent, so an element whose parent is the root has
        /// depth 1.
        /// </summary>
        public int Depth
        {
            get { return Parent == null ? 0 : Parent.Depth + 1; }
        }
        public bool hasChild => Children != null && Children.Count > 0;


        public virtual bool Visible => true;


    }

    public abstract class TreeView : TreeViewBehaviour
    {
        /// <summary>
        /// Non-generic so that drawers can request a refresh through Root without knowing the
        /// element type.
        /// </summary>
        public abstract void MarkAsDirty();
    }

    public abstract class TreeView<T> : TreeView where T : TreeViewElement
    {
        public static float contentHeight = 22;


        [Serializable]
        public class DataStruct<TPrefab>
                    where TPrefab : TreeViewElementDrawer<T>
        {
            public TPrefab prefab;
            public Stack<TPrefab> freeToUse = new Stack<TPrefab>();
            public List<TPrefab> alreadyDisplay = new List<TPrefab>();

            /// <summary>
            /// Returning false marks a drawer to be recycled in Refresh. The default keeps every
            /// drawer.
            /// </summary>
            protected virtual Func<TPrefab, bool> checkInVisibleMethod { get; } = (TPrefab obj) => true;

            public DataStruct(TPrefab @ref)
            {
                prefab = @ref;
                freeToUse = new Stack<TPrefab>();
                alreadyDisplay = new List<TPrefab>();
            }

            public DataStruct()
            {
                freeToUse = new Stack<TPrefab>();
                alreadyDisplay = new List<TPrefab>();
            }

            /// <summary>
            /// Splits the active drawers with checkInVisibleMethod, moves the rejected ones back to
            /// the pool and returns the rest. It is separate from TreeView.Refresh.
            /// </summary>
            public List<TPrefab> Refresh()
            {

                var inVisible = new List<TPrefab>();
                var visible = new List<TPrefab>();
                foreach (var item in alreadyDisplay)
                {
                    if (!checkInVisibleMethod(item))
                        inVisible.Add(item);
                    else
                        visible.Add(item);
                }
                for (int i = 0; i < inVisible.Count; i++)
                {
                    inVisible[i].Recycle();
                    freeToUse.Push(inVisible[i]);
                    alreadyDisplay.Remove(inVisible[i]);
                }


                return visible;
            }

            /// <summary>
            /// Reuses a pooled drawer when one exists, otherwise clones the prefab. Either way
            /// Prepare activates it, but the drawer is not added to alreadyDisplay here.
            /// </summary>
            public virtual TPrefab GetTPrefab()
            {
                if (freeToUse == null) freeToUse = new Stack<TPrefab>();

                TPrefab ins;
                if (freeToUse.Count > 0) { ins = freeToUse.Pop(); }
                else { ins = instantiate(); }
                ins.Prepare();
                return ins;
            }

            public void ClearAlreadyDisplay()
            {
                for (int i = 0; i < alreadyDisplay.Count; i++)
                {
                    alreadyDisplay[i].Recycle();
                    freeToUse.Push(alreadyDisplay[i]);
                }
                alreadyDisplay.Clear();
            }

            protected virtual TPrefab instantiate()
            {
                // Clones go under the prefab's own parent. redrawNeedsToDrawObjects later
                // reparents them to the tree.
                return UnityEngine.Object.Instantiate(prefab, prefab.transform.parent);
            }
        }

        private List<T> needsToDrawItems = new List<T>();
        private List<T> treeView = new List<T>();

        protected  DataStruct<TreeViewElementDrawer<T>> ds;

        private T root;


        public override void MarkAsDirty()
        {
            Refresh();
        }

        public void Refresh()
        {
            UpdatePanel();
        }

        protected virtual void UpdatePanel()
        {
            calculateNeedsToDrawItems();

            recycleNotNeedsToDrawObjects();

            redrawNeedsToDrawObjects();

            updateDirtyPanel();
        }

        protected void SetRoot(T obj)
        {
            root = obj;
        }

        protected void calculateNeedsToDrawItems()
        {
            var size = Rect.rect.size;
            // Caps the flattened list at 65535 rows. The root itself is not added, only its
            // descendants.
            var count = ushort.MaxValue;
            needsToDrawItems.Clear();

            var rootCh = root?.Children;
            if(rootCh!=null)
            foreach (var item in rootCh)
            {
                Collect(item, count);
            }
            else
            {
                Debug.LogWarning("NUL Objects to draw (" + name + ")");
            }

            // The copy keeps the full flattened order. recycleNotNeedsToDrawObjects later removes
            // already drawn elements from needsToDrawItems, while updateDirtyPanel still needs
            // every row's index.
            treeView = new List<T>(needsToDrawItems);

        }

        /// <summary>
        /// Depth-first pre-order: an element is added before its children, and its children are
        /// visited only when it is expanded. Example: root children A (expanded, holding A1 and A2)
        /// and B give A, A1, A2, B, which are rows 0 to 3.
        /// </summary>
        protected virtual void Collect(TreeViewElement _root, int maxCount)
        {
            if (needsToDrawItems.Count >= maxCount)
            {
                return;
            }


            needsToDrawItems.Add(_root as T);

            if (_root.foldout)
            {




                foreach (var item in _root.Children)
                {
                    Collect(item, maxCount);
                }
            }

        }

        protected void ClearDS()
        {
            ds.ClearAlreadyDisplay();
        }

        /// <summary>
        /// Afterwards needsToDrawItems holds only elements that have no active drawer yet. Drawers
        /// are gathered first and removed afterwards, because removing while indexing
        /// alreadyDisplay would shift later entries.
        /// </summary>
        protected void recycleNotNeedsToDrawObjects()
        {
            //回收
            int yetCount = ds.alreadyDisplay.Count;
            List<TreeViewElementDrawer<T>> recyle = new List<TreeViewElementDrawer<T>>();
            for (int i = 0; i < yetCount; i++)
            {
                var drawer = ds.alreadyDisplay[i];

                if (needsToDrawItems.Contains(drawer.Reference))
                {
                    needsToDrawItems.Remove(drawer.Reference);
                }
                else
                {
                    recyle.Add(drawer);
                }
            }



            foreach (var item in recyle)
            {
                ds.alreadyDisplay.Remove(item);
                item.Recycle();
                ds.freeToUse.Push(item);
            }
        }

        protected void redrawNeedsToDrawObjects()
        {
            // Only elements whose Visible is true get a drawer. The others still keep their row
            // index in treeView, which leaves a gap.
            foreach (var item in needsToDrawItems)
            {
                //复用
                if (item.Visible)
                {
                    var t = ds.GetTPrefab();
                    t.transform.SetParent(transform);
                    t.Prepare();
                    t.Draw(item, this);

                    ds.alreadyDisplay.Add(t);
                }
            }
        }

        protected void updateDirtyPanel()
        {
            foreach (var treeUnit in ds.alreadyDisplay)
            {
                // Index is the row in the full flattened list, and UpdatePosition turns it into a
                // y offset.
                treeUnit.Reference.Index = treeView.IndexOf(treeUnit.Reference);
                treeUnit.UpdatePosition();
                treeUnit.Redraw();
            }
        }
    }

    public interface ITreviewDrawer<T> where T : TreeViewElement
    {
        void Draw(T obj, TreeView parent);
    }

    public abstract class TreeViewElementDrawer<T> :
        TreeViewBehaviour, ITreviewDrawer<T> where T : TreeViewElement
    {
        public TreeView Root { get; protected set; }
        public T Reference { get; set; }


        [SerializeField, Tooltip("对象层级缩进")]
        protected float tabWidth = 22;
        [SerializeField, Tooltip("对象高度 + 物件间距")]
        protected float itemSpacing = 22;
        [SerializeField]

        protected Text txtComponent;
        [SerializeField]
        protected Button button;

        protected override void Start()
        {
            button.onClick.AddListener(FoldInOut);
            UpdateGUIState();

        }

        /// <summary>
        /// Hides the fold button for a leaf or when no element is assigned.
        /// </summary>
        protected void UpdateGUIState()
        {
            if (Reference != null)
            {
                button.gameObject.SetActive(Reference.hasChild);
            }
            else
            {
                button.gameObject.SetActive(false);
            }
        }

        private void FoldInOut()
        {
            Reference.foldout = !Reference.foldout;

            button.transform.localEulerAngles = new Vector3(0, 0, Reference.foldout ? -90 : 0);
            // Root must be assigned before a click. Its setter is protected, so a derived drawer
            // sets it.
            Root.MarkAsDirty();
        }

        public virtual void Prepare()
        {
            gameObject.SetActive(true);
        }

        public virtual void Recycle()
        {
            gameObject.SetActive(false);
        }

        public virtual void UpdatePosition()
        {
            // Indents by depth and stacks rows downwards. With the default values of 22, an
            // element at depth 2 in row 3 sits at (44, -66).
            Rect.anchoredPosition = new Vector2(Reference.Depth * tabWidth, -itemSpacing * Reference.Index);
        }

        public virtual void Redraw()
        {
            Draw(Reference, Root);
        }

        public abstract void Draw(T obj, TreeView parent);


        public void SetText(string txt)
        {
            txtComponent.text = txt;
        }

    }
}
