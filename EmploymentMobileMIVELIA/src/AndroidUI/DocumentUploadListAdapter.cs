/*
 * Adapts a list of DocumentUpload entries to upload rows, reusing each row's view holder and
 * letting every item bind its own state into it.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Employment.Mobile.MIVELIA.Portable;

namespace Employment.Mobile.MIVELIA.AndroidUI
{
    public class DocumentUploadListAdapter : ArrayAdapter<DocumentUpload>
    {
        private readonly Activity context;
        private Action<int> deleteClicked;
        private Action<int> tryAgainClicked;
        private List<DocumentUpload> items;

        public DocumentUploadListAdapter(Activity context, List<DocumentUpload> items, Action<int> deleteClicked, Action<int> tryAgainClicked)
            : base(context, 0, items)
        {
            this.context = context;
            this.deleteClicked = deleteClicked;
            this.tryAgainClicked = tryAgainClicked;
            this.items = items;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // A recycled view carries its holder in Tag, so inflation, lookups and callback wiring
            // happen once per view. ItemPosition and the item's data are rebound on every call.
            View view = convertView;

            DocumentUploadItemViewHolder holder;
            if (view == null)
            {
                view = context.LayoutInflater.Inflate(Resource.Layout.DocumentUploadItem, null);

                holder = DocumentUploadItemViewHolder.Create(view);
                holder.DeleteClicked = deleteClicked;
                holder.TryAgainClicked = tryAgainClicked;

                view.Tag = holder;
            }
            else
            {
                holder = (DocumentUploadItemViewHolder)view.Tag;
            }

            holder.ItemPosition = position;
            var item = this.GetItem(position);

            // The item writes its path, status and button states into the holder through
            // IDocumentUploadItemView.
            item.BindView(holder);

            return view;
        }
    }
}
