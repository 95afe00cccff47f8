/*
 * Models one row of a selectable list. IsSelected drives both the check glyph and its colour, and
 * its setter raises change notifications for those two derived properties so bindings refresh
 * together.
 */
using Employment.Mobile.Base.Portable.Helpers;
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.VMs.Common
{
    public class SelectableItemVM : BaseViewModel
    {
        private bool _hasSeparator = true;
        private string _description;
        private string _code;
        private bool _isSelected;

        public string Description
        {
            get => _description;
            set => SetProperty(ref _description, value);
        }
        public string Code
        {
            get => _code;
            set => SetProperty(ref _code, value);
        }
        /// <summary>
        /// Returns one of two icon-font glyph codes, the first when selected. It is recomputed on
        /// each read and has no setter.
        /// </summary>
        public string CheckSquare
        {
            get
            {
                if (IsSelected)
                {
                    return "\uF046";
                }
                else
                {
                    return "\uF096";
                }
            }
        }
        public Color CheckSquareColor
        {
            get
            {
                if (IsSelected)
                {
                    return Color.Green;
                }
                else
                {
                    return Color.Black;
                }
            }
        }
        /// <summary>
        /// Fixed at 50 for every item, with no setter.
        /// </summary>
        public double RowHeight { get; } = 50;
        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                if (SetProperty(ref _isSelected, value))
                {
                    OnPropertyChanged(nameof(CheckSquare));
                    OnPropertyChanged(nameof(CheckSquareColor));
                }
            }
        }
        public bool HasSeparator
        {
            get => _hasSeparator;
            set => SetProperty(ref _hasSeparator, value);
        }

        public SelectableItemVM()
        {
            if (DesignMode.IsDesignModeEnabled)
            {
                // Random sample state and text, shown only in the designer previewer.
                IsSelected = Utilities.RandomBool();
                Description = Utilities.GenerateWords(2);
            }
        }
    }
}
