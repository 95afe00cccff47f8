/*
 * A custom search bar: a text box with a clear button and a Done button, inflated from a layout
 * and exposed as View for the host to place. It forwards text changes and submits to a
 * SearchView.IOnQueryTextListener, so listeners written for the platform SearchView can be reused.
 * With no listener, typing still updates the clear button but reports nothing.
 */
using Android.App;
using Android.Content;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;

namespace Employment.Mobile.MIVELIA.AndroidUI
{
    public class SearchBar
    {
        private SearchView.IOnQueryTextListener listener;

        private readonly Activity context;

        private EditText QueryBox { get; set; }

        private ImageButton DeleteIcon { get; set; }

        private Button btnDone { get; set; }

        public View View { get; private set; }

        /// <summary>
        /// Setting the text also raises TextChanged, so the listener hears the value; the cursor
        /// then moves to the end and the box takes focus.
        /// </summary>
        public string InitialValue
        {
            set
            {
                this.QueryBox.Text = value;
                this.QueryBox.SetSelection(this.QueryBox.Text.Length);
                this.QueryBox.RequestFocus();
            }
        }

        public string Hint
        {
            set
            {
                this.QueryBox.Hint = value;
            }
        }

        public bool DoneVisible
        {
            set
            {
                this.btnDone.Visibility = value ? ViewStates.Visible : ViewStates.Gone;
            }
        }

        /// <summary>
        /// The constructor is private and the widgets exist only after CreateView, so this factory
        /// is the only way to get a bar whose setters work.
        /// </summary>
        public static SearchBar CreateSearchActionBar(Activity context)
        {
            var searchBar = new SearchBar(context);

            searchBar.CreateView();

            return searchBar;
        }

        private SearchBar(Activity context)
        {
            this.context = context;
        }

        private void CreateView()
        {
            View view = ((LayoutInflater)this.context.GetSystemService(Context.LayoutInflaterService)).Inflate(Resource.Layout.SearchActionBar, null);
            this.QueryBox = view.FindViewById<EditText>(Resource.Id.txtSearch);
            this.DeleteIcon = view.FindViewById<ImageButton>(Resource.Id.ibClear);
            this.btnDone = view.FindViewById<Button>(Resource.Id.btnDone);

            this.QueryBox.TextChanged += this.txtEnter_TextChanged;
            this.QueryBox.EditorAction += this.txtEnter_EditorAction;
            this.DeleteIcon.Click += this.btnDelete_Click;
            this.btnDone.Click += this.btnDone_Click;

            this.View = view;
        }

        public void SetOnQueryTextListener(SearchView.IOnQueryTextListener listener)
        {
            this.listener = listener;
        }

        private void txtEnter_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The clear icon is Invisible while the box is empty and visible otherwise, keeping
            // its space either way.
            if (string.IsNullOrEmpty(this.QueryBox.Text))
            {
                this.DeleteIcon.Visibility = ViewStates.Invisible;
            }
            else
            {
                this.DeleteIcon.Visibility = ViewStates.Visible;
            }

            if (this.listener != null)
            {
                // The listener's return value is ignored here and on submit.
                this.listener.OnQueryTextChange(this.QueryBox.Text);
            }
        }

        private void txtEnter_EditorAction(object sender, TextView.EditorActionEventArgs e)
        {
            // Both Done and Next count as a submit; any other editor action is ignored.
            if (e.ActionId == ImeAction.Done || e.ActionId == ImeAction.Next)
            {
                if (this.listener != null)
                {
                    this.listener.OnQueryTextSubmit(this.QueryBox.Text);
                }
            }
        }

        private void btnDone_Click(object sender, System.EventArgs e)
        {
            if (this.listener != null)
            {
                this.listener.OnQueryTextSubmit(this.QueryBox.Text);
            }
        }

        private void btnDelete_Click(object sender, System.EventArgs e)
        {
            // Clearing raises TextChanged, which hides the clear icon and sends the empty string
            // to the listener.
            this.QueryBox.Text = string.Empty;
        }
    }
}
