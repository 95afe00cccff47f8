/*
 * Builds and shows a non-cancelable Android alert dialog with one list entry per string and a
 * negative Cancel button. The result is reported through OptionSelected: the zero-based index of
 * the tapped entry, or null when Cancel is pressed. The dialog is shown from the constructor, so
 * creating the object displays it at once. Subscribers must attach before the user picks an entry.
 */
using System;
using System.Collections.Generic;

using Android.Content;
using Android.App;
using Android.Views;
using Android.Widget;
using Android.Util;

namespace Employment.Mobile.MIVELIA.AndroidUI
{
    public class MultiButtonDialog
    {
        public event EventHandler<int?> OptionSelected;

        public MultiButtonDialog(Context context, List<string> buttons,
            string dialogTitle = "Choose one",
            string cancelButtonText = "Cancel")
        {
            AlertDialog.Builder builder = new AlertDialog.Builder(context);

            // With cancel turned off, tapping outside the dialog or pressing Back does not close
            // it. Only an entry or the Cancel button close it.
            builder.SetCancelable(false);
            builder.SetTitle(dialogTitle);
            builder.SetItems(buttons.ToArray(), Handle_Option_Selected);
            var dialog = builder.Create();
            dialog.SetButton((int)DialogButtonType.Negative, cancelButtonText, Handle_Option_Selected_Cancelled);
            dialog.Show();

            // Set the size on the cancel button
            var button = dialog.GetButton((int)DialogButtonType.Negative) as TextView;
            // GetButton is called after Show because the dialog's buttons are only available once
            // it is shown.
            button.SetTextSize(ComplexUnitType.Dip, 18);
            // Set the title alignment
            var textViewId = context.Resources.GetIdentifier("alertTitle", "id", "android");
            // Looks up the platform's "alertTitle" view by name and centres the title text.
            TextView dialogTitleView = dialog.FindViewById<TextView>(textViewId);
            dialogTitleView.Gravity = GravityFlags.Center;
        }

        private void Handle_Option_Selected(object sender, DialogClickEventArgs e)
        {
            // e.Which is the position in the buttons list. For example, tapping the second string
            // reports 1.
            OptionSelected(this, e.Which);
        }

        private void Handle_Option_Selected_Cancelled(object sender, DialogClickEventArgs e)
        {
            OptionSelected(this, null);
        }
    }
}
