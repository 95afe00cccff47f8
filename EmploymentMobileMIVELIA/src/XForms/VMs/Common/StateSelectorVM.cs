/*
 * Lets the user pick an Australian state from a list built from the shared AustralianStates
 * constant. An option controls whether entries without a state code are included. ModelUpdated
 * applies the header, footer and that option from the StateSelector model and clears the
 * selection. The select command then navigates back and announces the choice by message.
 */
using Employment.Mobile.MIVELIA.Portable.Models.Forms;
using Employment.Mobile.MIVELIA.XForms.VMs;
using Employment.Mobile.Base.Portable.Helpers;
using Employment.Mobile.Base.Portable.Models;
using Employment.Mobile.SystemPortable;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using static Employment.Mobile.MIVELIA.Portable.MIVELIAConstants;
using static Employment.Mobile.SystemPortable.Constants;

namespace Employment.Mobile.MIVELIA.XForms.VMs.Common
{
    public class StateSelectorVM : BaseViewModel<StateSelector>
    {
        private AustralianState _selectedState;
        private ObservableCollection<AustralianState> _states;
        private bool _hasAllStateItem;
        private string _header;
        private string _footer;

        public ICommand Touch_SelectedStateCommand => new Command(SendSelectedState);

        public AustralianState SelectedState
        {
            get => _selectedState;
            set => SetProperty(ref _selectedState, value);
        }

        public ObservableCollection<AustralianState> States
        {
            get => _states;
            set => SetProperty(ref _states, value);
        }

        public bool HasAllStateItem
        {
            get => _hasAllStateItem;
            set
            {
                if(SetProperty(ref _hasAllStateItem, value))
                {
                    AssignStates();
                }
            }
        }

        public string Header
        {
            get => _header;
            set => SetProperty(ref _header, value);
        }

        public string Footer
        {
            get => _footer;
            set => SetProperty(ref _footer, value);
        }

        public StateSelectorVM()
        {
            // Called directly because HasAllStateItem starts false and its setter rebuilds only on
            // a change; without this call the list would stay null.
            AssignStates();

            if (DesignMode.IsDesignModeEnabled)
            {
                HasAllStateItem = Utilities.RandomBool();
                SelectedState = Utilities.RandomBool() ? Utilities.RandomEntryFromList(AustralianStates) : null;
                Header = Utilities.RandomBool() ? Utilities.GenerateHtml(null, true) : string.Empty;
                Footer = Utilities.RandomBool() ? Utilities.GenerateHtml(null, true) : string.Empty;
            }
        }

        protected async override Task ModelUpdated()
        {
            if (Model != null)
            {
                // The setter rebuilds only if the flag changed, but AssignStates below runs
                // regardless, so the list is always rebuilt.
                HasAllStateItem = Model.HasAllStatesItem;
                // Cleared so a reused selector does not carry over the previous pick.
                SelectedState = null;
                Header = Model.Header;
                Footer = Model.Footer;
                AssignStates();
            }
        }

        private void AssignStates()
        {
            // Without the all-states option, entries whose StateCode is null or empty are dropped;
            // with it, the full list is copied in its original order. Each call creates a new
            // collection, so bindings receive a fresh items source.
            States = new ObservableCollection<AustralianState>(!HasAllStateItem ? AustralianStates.Where(a => !string.IsNullOrEmpty(a.StateCode)) :
                        AustralianStates);
        }

        private void SendSelectedState()
        {
            // Ignored until a state is chosen. The message carries no payload, so listeners read
            // SelectedState from the sender.
            if (SelectedState != null)
            {
                _navigateToScreen.GoBack();
                MessagingCenter.Send(this, "StateSelector.SelectedState");
            }
        }
    }
}
