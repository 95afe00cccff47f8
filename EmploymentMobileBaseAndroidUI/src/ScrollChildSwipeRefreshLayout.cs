/*
 * Lets the swipe-to-refresh gesture start only when nothing inside the layout can still scroll
 * upward. CanChildScrollUp walks the first child and all its descendants and reports true as soon
 * as any of them can scroll up. So a nested list that is scrolled down takes the pull as a scroll
 * instead of a refresh.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Support.V4.Widget;
using Android.Util;
using Android.Views;

namespace Employment.Mobile.Base.AndroidUI
{
    public class ScrollChildSwipeRefreshLayout : SwipeRefreshLayout
    {
        #region  Constructors
        public ScrollChildSwipeRefreshLayout(Context context) : base(context)
        { }

        public ScrollChildSwipeRefreshLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        { }
        #endregion

        #region  Methods
        public override bool CanChildScrollUp()
        {
            // Direction -1 asks about scrolling up; with no first child the walk is empty, Any
            // gives false, and refresh is allowed.
            return this.GetChildrenRecursively(this.GetChildAt(0))
                        .Any(v => Android.Support.V4.View.ViewCompat.CanScrollVertically(v, -1));
        }

        public IEnumerable<View> GetChildrenRecursively(View v)
        {
            if (v == null)
            {
                yield break;
            }

            // Yields lazily in depth-first order, each parent before its children, so Any stops at
            // the first match.
            yield return v;

            var grp = v as ViewGroup;
            if (grp != null)
            {
                for (var i = 0; i < grp.ChildCount; i++)
                {
                    foreach(var c in this.GetChildrenRecursively(grp.GetChildAt(i)))
                    {
                        yield return c;
                    }
                }
            }
        }
        #endregion
    }
}
