/*
 * A tree node for a scroll list with a fixed own height and a list of child nodes. Its total
 * height is the sum over the whole subtree.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ni.utils.str;
using ni.ui;

namespace ni.leveleditor.meshanimator
{
    public class ScrollTreeItem: UIWindowBase
    {
        #region Variables
        protected List<ScrollTreeItem> myChildren = new List<ScrollTreeItem>();
        #endregion variables
        /// <summary>
        /// Own height of this node, excluding its children. It can be changed with setItemHeight.
        /// </summary>
        protected float itemHeight = 0.45f;
        
        #region Initialisation 
        protected override void onCreated()
        {
        }
        #endregion

        #region Methods

        public void addChild(ScrollTreeItem item)
        {
            myChildren.Add(item);
        }

        public List<ScrollTreeItem> getChildren()
        {
            return myChildren;
        }

        /// <summary>
        /// Recurses through all descendants. For example, a node of 0.45 with two childless
        /// children of 0.45 each gives 1.35.
        /// </summary>
        public float getItemTotalHeight()
        {
            float totalHeight = itemHeight;
            for(int i = 0; i < myChildren.Count; i++)
            {
                totalHeight += myChildren[i].getItemTotalHeight();
            }

            return totalHeight;
        }

        public float getItemHeight()
        {
            return itemHeight;
        }

        public void setItemHeight(float height)
        {
            itemHeight = height;
        }
        #endregion
    }
}
