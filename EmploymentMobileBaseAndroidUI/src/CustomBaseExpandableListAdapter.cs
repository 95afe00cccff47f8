/*
 * Drives an ExpandableListView from an ICustomListGroupController. Group and child counts come
 * from the controller, ids are plain positions, and GetGroup and GetChild return null, so the
 * list's data lives only in the controller. Group and child views are recycled the same way: a new
 * row gets a fresh item view that supplies its own layout id and receives the controller, the
 * outer container and the inflated layout, and that item view is stored in the view's Tag. A
 * recycled row takes it back from the Tag. Each call then updates the indexes, adjusts the click
 * listener and lets the controller fill the row.
 */
using System;
using Android.Views;
using Android.Widget;
using Android.App;

namespace Employment.Mobile.Base.AndroidUI
{
    public class CustomBaseExpandableListAdapter <T, U, V, W> : BaseExpandableListAdapter where T : Java.Lang.Object, ICustomListGroupView<U, W>, U, new() 
                                                                                            where V : Java.Lang.Object, ICustomListItemView<U, W>, W, new()
    {
        #region Properties

        /// <summary>
        /// Ids are positions, so they shift when groups or items move; false tells the list not to
        /// treat them as lasting across data changes.
        /// </summary>
        public override bool HasStableIds => false;

        public override int GroupCount { get { return this.controller.GroupCount; } }
        #endregion

        #region Global Variables

        Portable.ICustomListGroupController<U, W> controller;
        readonly Activity context;
        View parentContainer;

        #endregion

        #region Constructor
        public CustomBaseExpandableListAdapter(Activity context, View parentContainer, Portable.ICustomListGroupController<U, W> controller)
        {
            this.context = context;
            this.controller = controller;
            this.parentContainer = parentContainer;
        }
        #endregion

        #region Methods
        public override long GetGroupId(int groupPosition)
        {
            return groupPosition;
        }

        public override Java.Lang.Object GetGroup(int groupPosition)
        {
            return null;
        }

        public override View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent)
        {
            View view = convertView;
            T lvi = null;

            if (view == null)
            {
                lvi = new T();
                // The item view picks the layout from the group position, so different groups can
                // inflate different layouts.
                view = this.context.LayoutInflater.Inflate(lvi.GetResourceLayoutId(groupPosition), null);
                // The item view gets the controller and the outer container, so it can reach them
                // outside of DisplayGroup.
                lvi.ListController = this.controller;
                lvi.Parent = this.parentContainer;
                lvi.Layout = view;
                lvi.SetLayoutDisplay();

                view.Tag = lvi;
            }
            else
            {
                lvi = view.Tag as T;
            }

            lvi.GroupIndex = groupPosition;
                        
            // A non-selectable row gets the empty handler, which makes the view itself clickable
            // so it takes the tap instead of the list; a selectable row loses the handler again.
            // HasOnClickListeners keeps a recycled view from gaining the handler twice.
            if (!lvi.IsSelectable & !view.HasOnClickListeners )
            {
                view.Click += listGroupView_Click;
            }
            else if (lvi.IsSelectable & view.HasOnClickListeners)
            {
                view.Click -= listGroupView_Click;
            }

            //To automatically expand a group
            if(this.controller.DisplayGroup(groupPosition, lvi))
            {
                if (parent is ExpandableListView eListView)
                {
                    eListView.ExpandGroup(groupPosition);
                }
            }

            return view;
        }

        public override int GetChildrenCount(int groupPosition)
        {
            // The controller's count for a group decides how many times GetChildView is called for
            // that group.
            return this.controller.GetItemCountInGroup(groupPosition);
        }

        public override bool IsChildSelectable(int groupPosition, int childPosition)
        {
            return true;
        }

        public override long GetChildId(int groupPosition, int childPosition)
        {
            return childPosition;
        }

        public override Java.Lang.Object GetChild(int groupPosition, int childPosition)
        {
            return null;
        }

        public override View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent)
        {
            View view = convertView;
            V lvi = null;

            if (view == null)
            {
                lvi = new V();
                // The child layout may depend on both the group position and the child position.
                view = this.context.LayoutInflater.Inflate(lvi.GetResourceLayoutId(groupPosition, childPosition), null);
                lvi.ListController = this.controller;
                lvi.Parent = this.parentContainer;
                lvi.Layout = view;
                lvi.SetLayoutDisplay();

                view.Tag = lvi;
            }
            else
            {
                lvi = view.Tag as V;
            }

            lvi.GroupIndex = groupPosition;
            lvi.ItemIndex = childPosition;

            if(!lvi.IsSelectable & !view.HasOnClickListeners)
            {
                view.Click += listGroupView_Click;
            }
            else if (lvi.IsSelectable && view.HasOnClickListeners)
            {
                view.Click -= listGroupView_Click;
            }

            // Both indexes are set before DisplayItem, so the item view already knows its position
            // while the controller fills it.
            this.controller.DisplayItem(groupPosition, childPosition, lvi);

            // Child rows always alternate grey and white by child position; unlike the flat
            // adapter, there is no switch to turn this off.
            view.SetBackgroundAlternative(childPosition);

            return view;
        }

        /// <summary>
        /// Does nothing; its only effect is that subscribing it makes a row clickable.
        /// </summary>
        private void listGroupView_Click(object sender, EventArgs e)
        {
        }
        #endregion
    }
}
