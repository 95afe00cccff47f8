/*
 * Shows one fragment per action-bar tab. On first selection the fragment is added to the container
 * under the tab's tag. On unselect it is detached, which keeps it in the FragmentManager, so a
 * later selection finds the tag and only reattaches it.
 */
using System;
using Android.App;
using Java.Lang;

namespace Employment.Mobile.Base.AndroidUI
{
    public class TabListener<T> : Java.Lang.Object, ActionBar.ITabListener where T : Fragment, new()
    {
        #region  Properties
        public int ContainerViewId { get; set; }

        public T Fragment { get; set; }
        #endregion

        #region  Global Variables
        private readonly Activity _context;
        private readonly string _tag;
        #endregion

        #region  Creator
        public TabListener(Activity context, string tag) : this(context, tag, new T())
        { }

        public TabListener(Activity context, string tag, T fragment)
        {
            this._context = context;
            // Defaults to the activity's content area; set ContainerViewId before the first
            // selection to use another container.
            this.ContainerViewId = Android.Resource.Id.Content;  //= container view id for full screen mode                         
            this._tag = tag;
            this.Fragment = fragment;
        }
        #endregion

        #region  Methods & Hooks
        public void OnTabReselected(ActionBar.Tab tab, FragmentTransaction ft) { }

        public void OnTabSelected(ActionBar.Tab tab, FragmentTransaction ft)
        {
            // Creates a fragment only if none was passed in or the property was cleared.
            if (this.Fragment == null)
            {
                this.Fragment = new T();
            }

            // The FragmentManager's tag lookup, not the Fragment property, decides between adding
            // and reattaching.
            if (this._context.FragmentManager.FindFragmentByTag(this._tag) == null)
            {
                ft.Add(this.ContainerViewId, this.Fragment, this._tag);
            }
            else
            {
                ft.Attach(this.Fragment);
            }
        }

        public void OnTabUnselected(ActionBar.Tab tab, FragmentTransaction ft)
        {
            // The fragment is looked up by tag, so the one detached is the instance the manager
            // holds.
            var currentFragment = this._context.FragmentManager.FindFragmentByTag(this._tag);

            if (currentFragment != null)
            {
                ft.Detach(currentFragment);
            }
        }
        #endregion
    }
}
