/*
 * Drives a popup picker whose contents and settings come from a GenericPickerModel, and which
 * talks to whatever opened it only through MessagingCenter. Assigning the model copies its fields
 * into bindable properties, and assigning the group list stamps each item with its group's title.
 * Appearing, disappearing and choosing an item each send a message whose name ends with the
 * model's Reason, so the opener must subscribe to names built from that same Reason. After a
 * selection the popup closes itself unless the model turned that off.
 */
using Employment.Mobile.MIVELIA.Portable.Models.Forms;
using Employment.Mobile.Base.Portable.Helpers;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.VMs.Common
{
    public class GenericPickerVM : BaseViewModel
    {
        #region Private Properties
        /// <summary>
        /// Suffix for every message name; a null Reason gives names ending in the dot, since
        /// concatenating null adds nothing.
        /// </summary>
        private string Reason { get; set; }
        #endregion

        #region Commands
        public ICommand ItemSelectedCommand => new Command(async () => await OnItemSelected());
        #endregion

        #region Public Properties

        /// <summary>
        /// OnItemSelected reads this at the moment the command runs; setting it raises no change
        /// notification.
        /// </summary>
        public PickerItem SelectedItem { get; set; }

        private string _emptyViewText;
        public string EmptyViewText
        {
            get { return _emptyViewText; }
            set { SetProperty(ref _emptyViewText, value); }
        }

        private int _pickerWidth;
        public int PickerWidth
        {
            get { return _pickerWidth; }
            set { SetProperty(ref _pickerWidth, value); }
        }

        private int _pickerHeight;
        public int PickerHeight
        {
            get { return _pickerHeight; }
            set { SetProperty(ref _pickerHeight, value); }
        }

        private string _pickerTitle;
        public string PickerTitle
        {
            get { return _pickerTitle; }
            set { SetProperty(ref _pickerTitle, value); }
        }

        private ObservableCollection<GenericPickerGroup> _pickerGroupsList;
        public ObservableCollection<GenericPickerGroup> PickerGroupsList
        {
            get { return _pickerGroupsList; }
            set
            {
                // Only a changed list is walked. Each item's GroupTitle is overwritten with its
                // group's Title, so an item placed in two groups keeps the title of the last group
                // visited.
                if (SetProperty(ref _pickerGroupsList, value))
                {
                    if (PickerGroupsList?.Any() == true)
                    {
                        foreach (var group in PickerGroupsList)
                        {
                            foreach (var item in group)
                            {
                                item.GroupTitle = group.Title;
                            }
                        }
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Defaults to true, so the picker closes after a selection unless a model sets this to
        /// false.
        /// </summary>
        private bool ClosePickerOnSelection { get; set; } = true;

        private GenericPickerModel _genericPickerModel;
        /// <summary>
        /// Declared with new, so it hides an inherited member of the same name; code that holds
        /// this object typed as the base class sees the base member instead.
        /// </summary>
        public new GenericPickerModel GenericPickerModel
        {
            get { return _genericPickerModel; }
            set
            {
                if (SetProperty(ref _genericPickerModel, value))
                {
                    if (_genericPickerModel != null)
                    {
                        Reason = _genericPickerModel.Reason;
                        PickerTitle = _genericPickerModel.PickerTitle;
                        EmptyViewText = _genericPickerModel.EmptyViewText;
                        PickerWidth = _genericPickerModel.PickerWidth;
                        PickerHeight = _genericPickerModel.PickerHeight;
                        ClosePickerOnSelection = _genericPickerModel.ClosePickerOnSelection;

                        // A null group list becomes an empty collection, so the view never
                        // receives null; assigning through the property also stamps the group
                        // titles.
                        PickerGroupsList = new ObservableCollection<GenericPickerGroup>(_genericPickerModel.PickerGroupsList ?? new System.Collections.Generic.List<GenericPickerGroup>());
                    }
                }
            }
        }

        public GenericPickerVM()
        {
            if (DesignMode.IsDesignModeEnabled)
            {
                PickerTitle = Utilities.GenerateWords(3);
                EmptyViewText = Utilities.GenerateSentences();
                // Design-time sizes fall between 250 and 399, since Next(150) returns 0 to 149.
                // The group and item counts below are 1 to 3, with every group getting the same
                // item count.
                PickerWidth = SystemPortable.Constants.Random.Next(150) + 250;
                PickerHeight = SystemPortable.Constants.Random.Next(150) + 250;
                if (Utilities.RandomBool())
                {
                    var groupCount = SystemPortable.Constants.Random.Next(3) + 1;
                    var itemCount = SystemPortable.Constants.Random.Next(3) + 1;
                    var list = new System.Collections.Generic.List<GenericPickerGroup>();
                    for (int i = 0; i < groupCount; i++)
                    {
                        var group = new GenericPickerGroup($"Title {Utilities.GenerateWords(1)} - {i}", new System.Collections.Generic.List<PickerItem>());
                        for (int j = 0; j < itemCount; j++)
                        {
                            group.Add(new PickerItem { ItemContent = Utilities.GenerateWords(5) });
                        }

                        list.Add(group);
                    }

                    PickerGroupsList = new ObservableCollection<GenericPickerGroup>(list);
                }
            }
        }

        public override async Task OnAppearing()
        {
            MessagingCenter.Send(this, "GenericPicker.OnOpen." + Reason);
        }
        public override async Task OnDisappearing()
        {
            MessagingCenter.Send(this, "GenericPicker.OnClosed." + Reason);
        }
        /// <summary>
        /// The selected item itself is the message sender, so subscribers must register with
        /// PickerItem as the sender type. Nothing is sent or closed when no item is selected;
        /// PopAsync removes the top popup on the popup stack.
        /// </summary>
        private async Task OnItemSelected()
        {
            if (SelectedItem != null)
            {
                //Send the selected item back to whoever opened this popup
                MessagingCenter.Send(SelectedItem, "GenericPicker.OnSelectedItem." + Reason);

                if (ClosePickerOnSelection)
                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
            }
        }
    }
}
