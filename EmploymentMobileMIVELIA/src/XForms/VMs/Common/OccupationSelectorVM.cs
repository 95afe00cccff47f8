/*
 * View model for an occupation selector that works either as an industry picker followed by an
 * occupation picker, or as a keyword auto-suggest box. Init loads industries from the occupation
 * service, applies the default industry code, and turns on auto-suggest only when the service
 * reports support for it and the selector settings do not disable it. In picker mode, changing
 * industry reloads Occupations and reselects the default occupation by code. In auto-suggest mode,
 * typing fetches suggestions and choosing one sets SelectedOccupation. The OccupationSelector
 * setter copies display settings and defaults into bindable properties, and Init applies the
 * default industry again once the list exists.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Employment.Mobile.MIVELIA.Portable.Models.Forms;
using Employment.Mobile.MIVELIA.Portable.Models.Occupations;
using Employment.Mobile.MIVELIA.Portable.Services.Interface;
using Employment.Mobile.MIVELIA.XForms.Models;
using Employment.Mobile.Base.Portable.IoC;
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.VMs.Common
{
    public class OccupationSelectorVM : BaseViewModel
    {
        /// <summary>
        /// Being expression-bodied, this resolves the service through ServiceFactory on every
        /// access rather than storing it once.
        /// </summary>
        private IOccupationService _occupationService => ServiceFactory.Resolve<IOccupationService>();
        /// <summary>
        /// Taken from OccupationSelector.DisableAutoComplete and read only in Init, so it must be
        /// set before Init runs to affect the mode.
        /// </summary>
        private bool _disableAutoSuggest;
        private bool _autoSuggestMode;
        private bool _displayInstructions;
        private OccupationSearchResult _selectedOccupation;
        private OccupationSearchResult _selectedIndustry;
        private double _labelFontSize;
        private string _labelColor;
        private ObservableCollection<OccupationSearchResult> _industries;
        private ObservableCollection<OccupationSearchResult> _occupations;
        private List<OccupationSearchResult> _occupationSuggestions;
        private string _keyWord;
        private double _labelWidth;
        private double _pickerWidth;
        private string _occupationPickerPlaceHolderText;
        private string _industryPickerPlaceHolderText;
        private string _occupationLabelText;
        private string _industrylabelText;
        private string _defaultIndustryCode;
        private OccupationSearchResult _defaultOccupation;
        private OccupationSelector _occupationSelector;

        private StackOrientation _fieldLayout;

        #region Interaction Commands

        /// <summary>
        /// Each command property builds a new Command on every read; PopulateOccupations clears the
        /// selection and reloads the list for SelectedIndustry.
        /// </summary>
        public ICommand OnIndustryChanged =>
            new Command(async () => await PopulateOccupations());

        /// <summary>
        /// Forwards the auto-suggest box's command parameter so AutoSuggestKeyWordUpdated can check
        /// why the text changed.
        /// </summary>
        public ICommand KeywordsUpdated =>
            new Command<object>(async sender => await AutoSuggestKeyWordUpdated(sender));

        public ICommand SuggestionChosen => new Command<object>(sender => AutoSuggestSuggestionChosen(sender));

        /// <summary>
        /// Clears keyword, selection and suggestions together.
        /// </summary>
        public ICommand Location_Clear => new Command(AutoSuggestClear);

        #endregion
        #region Display Models

        public bool DisplayPickers => !AutoSuggestMode;
        public bool DisplayAutoSuggest => AutoSuggestMode;

        /// <summary>
        /// The wording follows the mode, so it must be re-raised whenever AutoSuggestMode changes.
        /// </summary>
        public string InstructionText => !AutoSuggestMode
            ? "Please select an industry you are looking for work in and then select an occupation."
            : "Start typing an occupation you are looking for work in.";

        public bool AutoSuggestMode
        {
            get => _autoSuggestMode;
            set
            {
                // DisplayPickers, DisplayAutoSuggest and InstructionText have no backing fields of
                // their own, so their change notifications are raised here, and only when
                // SetProperty reports a change.
                if (SetProperty(ref _autoSuggestMode, value))
                {
                    OnPropertyChanged(nameof(DisplayPickers));
                    OnPropertyChanged(nameof(DisplayAutoSuggest));
                    OnPropertyChanged(nameof(InstructionText));
                }
            }
        }

        public bool DisplayInstructions
        {
            get => _displayInstructions;
            set => SetProperty(ref _displayInstructions, value);
        }

        public OccupationSearchResult SelectedOccupation
        {
            get => _selectedOccupation;
            set => SetProperty(ref _selectedOccupation, value);
        }

        public OccupationSearchResult SelectedIndustry
        {
            get => _selectedIndustry;
            set => SetProperty(ref _selectedIndustry, value);
        }

        public double LabelFontSize
        {
            get => _labelFontSize;
            set => SetProperty(ref _labelFontSize, value);
        }

        public string LabelColor
        {
            get => _labelColor;
            set => SetProperty(ref _labelColor, value);
        }

        public ObservableCollection<OccupationSearchResult> Industries
        {
            get => _industries;
            set => SetProperty(ref _industries, value);
        }

        public ObservableCollection<OccupationSearchResult> Occupations
        {
            get => _occupations;
            set => SetProperty(ref _occupations, value);
        }

        public List<OccupationSearchResult> OccupationSuggestions
        {
            get => _occupationSuggestions;
            set => SetProperty(ref _occupationSuggestions, value);
        }

        public string KeyWord
        {
            get => _keyWord;
            set => SetProperty(ref _keyWord, value);
        }

        public double LabelWidth
        {
            get => _labelWidth;
            set => SetProperty(ref _labelWidth, value);
        }

        public double PickerWidth
        {
            get => _pickerWidth;
            set => SetProperty(ref _pickerWidth, value);
        }

        public string OccupationPickerPlaceHolderText
        {
            get => _occupationPickerPlaceHolderText;
            set => SetProperty(ref _occupationPickerPlaceHolderText, value);
        }

        public string IndustryPickerPlaceHolderText
        {
            get => _industryPickerPlaceHolderText;
            set => SetProperty(ref _industryPickerPlaceHolderText, value);
        }

        public string OccupationLabelText
        {
            get => _occupationLabelText;
            set => SetProperty(ref _occupationLabelText, value);
        }

        public string IndustryLabelText
        {
            get => _industrylabelText;
            set => SetProperty(ref _industrylabelText, value);
        }
        public string DefaultIndustryCode
        {
            get => _defaultIndustryCode;
            set
            {
                // If Industries is still null, for example when OccupationSelector is set before
                // Init, SelectedIndustry becomes null here and Init later applies the code against
                // the loaded list.
                if (SetProperty(ref _defaultIndustryCode, value))
                    SelectedIndustry = Industries?.FirstOrDefault(i => i.Code == _defaultIndustryCode);
            }
        }

        public OccupationSearchResult DefaultOccupation
        {
            get => _defaultOccupation;
            set
            {
                // Only in auto-suggest mode is the default pushed straight into the selection and
                // the box text; in picker mode it is used by PopulateOccupations to match an entry
                // by code.
                if (SetProperty(ref _defaultOccupation, value) && AutoSuggestMode)
                {
                    SelectedOccupation = DefaultOccupation;
                    KeyWord = DefaultOccupation?.Title;
                }
            }
        }

        /// <summary>
        /// Set-only: the selector's values are copied into the bindable properties below, which
        /// views read instead.
        /// </summary>
        public OccupationSelector OccupationSelector
        {
            set
            {
                if (SetProperty(ref _occupationSelector, value))
                {
                    LabelFontSize = _occupationSelector.LabelTextSize;
                    LabelColor = _occupationSelector.LabelColor;
                    DisplayInstructions = _occupationSelector.DisplayInstructions;
                    _disableAutoSuggest = _occupationSelector.DisableAutoComplete;
                    FieldLayout = _occupationSelector.DisplayFieldsInVerticalConfiguration
                        ? StackOrientation.Vertical
                        : StackOrientation.Horizontal;
                    LabelWidth = _occupationSelector.LabelWidth;
                    PickerWidth = _occupationSelector.PickerWidth;
                    OccupationPickerPlaceHolderText = _occupationSelector.OccupationPickerPlaceholderText;
                    IndustryPickerPlaceHolderText = _occupationSelector.IndustryPickerPlaceholderText;
                    // With MarkOccupationFieldAsRequired true this yields "Occupation  *" (the
                    // template's space plus " *"); with false it yields "Occupation " with a
                    // trailing space.
                    OccupationLabelText = $"Occupation {(_occupationSelector.MarkOccupationFieldAsRequired ? " *" : string.Empty)}";
                    IndustryLabelText = $"Industry {(_occupationSelector.MarkIndustryFieldAsRequired ? " *" : string.Empty)}";
                    // Applied again by Init once Industries is loaded. See DefaultIndustryCode.
                    DefaultIndustryCode = _occupationSelector.IndustryDefaultCode;
                    // This selection is a new object built from the default code and title, not an
                    // entry from Occupations, and PopulateOccupations sets it to null when it
                    // runs.
                    SelectedOccupation = new OccupationSearchResult
                    {
                        Code = _occupationSelector.OccupationDefaultCode, Title = _occupationSelector.OccupationDefaultTitle
                    };
                }
            }
        }

        public StackOrientation FieldLayout
        {
            get => _fieldLayout;
            set => SetProperty(ref _fieldLayout, value);
        }
        

        #endregion

        #region Methods

        public override async Task Init()
        {
            // A null response leaves Industries unchanged and the selection untouched, and later
            // forces picker mode.
            var industries = await _occupationService.GetIndustries();
            if (industries != null)
            {
                Industries = new ObservableCollection<OccupationSearchResult>(industries.Industries);
                // Uses the code already stored by the OccupationSelector setter, which found no
                // list to search at that time.
                if (_defaultIndustryCode != null)
                    SelectedIndustry = Industries.FirstOrDefault(i => i.Code == _defaultIndustryCode);
            }
            // Example: the service reports SupportsAutoComplete true and the selector does not
            // disable auto-complete, which gives true. A null response gives false, so the pickers
            // are shown.
            AutoSuggestMode = (!_disableAutoSuggest && (industries?.SupportsAutoComplete ?? false));
        }

        public async Task PopulateOccupations()
        {
            // Cleared before the await, so no occupation from the previous industry stays selected
            // while the new list loads.
            SelectedOccupation = null;
            if (SelectedIndustry != null)
            {
                var occupations = await _occupationService.GetOccupationsFromIndustryCode(SelectedIndustry.Code);
                if (occupations != null)
                {
                    Occupations = new ObservableCollection<OccupationSearchResult>(occupations);
                    // If DefaultOccupation is null the code is compared with null, so only an
                    // entry whose Code is null would be selected.
                    SelectedOccupation =
                        occupations.FirstOrDefault(o => o.Code == DefaultOccupation?.Code);
                }
                else
                {
                    // An empty collection rather than null keeps the occupation picker bound to a
                    // valid, empty list.
                    Occupations = new ObservableCollection<OccupationSearchResult>();
                }

            }
            else
            {
                Occupations = new ObservableCollection<OccupationSearchResult>();
            }
        }

        public async Task AutoSuggestKeyWordUpdated(object sender)
        {
            // Only text changes whose reason is user input are handled; any other change, or a
            // parameter of another type, returns without touching the selection or suggestions.
            if (!(sender is AsbVMCommandParameter commandParameter) || commandParameter.UpdateReason != dotMorten.Xamarin.Forms.AutoSuggestionBoxTextChangeReason.UserInput)
                return;
            SelectedOccupation = null;
            // The length check reads KeyWord while the search sends commandParameter.TextEntered.
            // Example: KeyWord "nu" (length 2) triggers a search and "n" does not. A null KeyWord
            // compares as false, so the suggestions are emptied.
            if (KeyWord?.Length >= 2)
            {
                var occupationSearchSuggestions =
                    await _occupationService.GetOccupationSuggestions(commandParameter.TextEntered);
                
                // A null service result becomes an empty list, so the box always gets a non-null
                // list after a search.
                OccupationSuggestions = occupationSearchSuggestions ?? new List<OccupationSearchResult>();
            }
            else
                OccupationSuggestions = new List<OccupationSearchResult>();
        }

        public void AutoSuggestSuggestionChosen(object sender)
        {
            // If the parameter or its SelectedItem is not of the expected type, SelectedOccupation
            // becomes null; suggestions are set to null either way.
            var commandParameter = sender as AsbVMCommandParameter;
            SelectedOccupation = commandParameter?.SelectedItem as OccupationSearchResult;
            OccupationSuggestions = null;
        }

        public void AutoSuggestClear()
        {
            KeyWord = string.Empty;
            SelectedOccupation = null;
            OccupationSuggestions = null;
        }

        public void SetDefaultOccupation(string title, string code)
        {
            // Goes through the DefaultOccupation setter, so in auto-suggest mode the keyword and
            // selection are filled at once; in picker mode the code is matched on the next
            // PopulateOccupations.
            DefaultOccupation = new OccupationSearchResult
            {
                Title = title, Code = code
            };
        }

        #endregion

    }
}
