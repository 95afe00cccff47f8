/*
 * Holds the display state of one row in a generic list: image, texts and their colours, separator,
 * fixed height and cell style, as bindable properties. ModelUpdated copies these values from the
 * GenericListItem model, and UpdateItem lets a caller run that copy again after the model was
 * changed in place. Colours and the loading and error image resource paths start from field
 * initialisers, so they apply until a model or the owning list overrides them. CellStyle and the
 * two placeholder image sources are not read from the item model; the owning list sets them. In
 * design mode the constructor fills the row with random sample content.
 */
using System.Threading.Tasks;
using System.Collections.Generic;
using Employment.Mobile.Base.Portable.Helpers;
using Employment.Mobile.Base.Portable.Models.Forms;
using Employment.Mobile.SystemPortable;
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.VMs.Common
{
    public class GenericListItemVM : BaseViewModel<GenericListItem>
    {
        #region Properties

        object _image;
        object _loadingImageSource = "Employment.Mobile.MIVELIA.Portable.Files.images.loading_symbol.png";
        object _errorImageSource = "Employment.Mobile.MIVELIA.Portable.Files.images.no_image_available.png";
        int _imageWidth;
        string _imageSubText;
        string _imageSubTextColor = "#191919";
        string _titleColor = "#3796F3";
        string _subTitle;
        string _subTitleColor = "#191919";
        string _description;
        string _descriptionColor = "#191919";
        bool _hasSeperator;
        string _seperatorColor = "#555555";
        int _fixedHeight;
        string _cellStyle;
        
        public object Image
        {
            get => _image;
            set
            {
                // HasImage is derived from Image, so its change is raised only when SetProperty
                // reports that Image really changed.
                if(SetProperty(ref _image, value))
                {
                    OnPropertyChanged(nameof(HasImage));
                }
            }
        }
        public object LoadingImageSource
        {
            get => _loadingImageSource;
            set => SetProperty(ref _loadingImageSource, value);
        }
        public object ErrorImageSource
        {
            get => _errorImageSource;
            set => SetProperty(ref _errorImageSource, value);
        }
        public int ImageWidth
        {
            get => _imageWidth;
            set => SetProperty(ref _imageWidth, value);
        }
        public string ImageSubText
        {
            get => _imageSubText;
            set => SetProperty(ref _imageSubText, value);
        }
        public string ImageSubTextColor
        {
            get => _imageSubTextColor;
            set => SetProperty(ref _imageSubTextColor, value);
        }
        public string TitleColor
        {
            get => _titleColor;
            set => SetProperty(ref _titleColor, value);
        }
        public string SubTitle
        {
            get => _subTitle;
            set => SetProperty(ref _subTitle, value);
        }
        public string SubTitleColor
        {
            get => _subTitleColor;
            set => SetProperty(ref _subTitleColor, value);
        }
        public string Description
        {
            get => _description;
            set => SetProperty(ref _description, value);
        }
        public string DescriptionColor
        {
            get => _descriptionColor;
            set => SetProperty(ref _descriptionColor, value);
        }
        public bool HasSeperator
        {
            get => _hasSeperator;
            set
            {
                // A changed value is written back to the model, so a later ModelUpdated copy does
                // not restore the old one; when Model is null only the view model keeps the value.
                if (SetProperty(ref _hasSeperator, value))
                {
                    if(Model != null)
                    {
                        Model.HasSeperator = HasSeperator;
                    }
                }
            }
        }
        public string SeperatorColor
        {
            get => _seperatorColor;
            set => SetProperty(ref _seperatorColor, value);
        }
        public int FixedHeight
        {
            get => _fixedHeight;
            set => SetProperty(ref _fixedHeight, value);
        }

        public string CellStyle
        {
            get => _cellStyle;
            set => SetProperty(ref _cellStyle, value);            
        }

        /// <summary>
        /// A string counts only when it is non-empty, so "" and null both give false; any other
        /// non-null object, such as an image source, gives true.
        /// </summary>
        public bool HasImage => Image is string imageText ? !string.IsNullOrEmpty(imageText) : Image != null;

        #endregion

        public GenericListItemVM()
        {
            if (DesignMode.IsDesignModeEnabled)
            {
                // Half the sample rows have no image, so layouts with and without the image column
                // can both be previewed.
                Image = Utilities.RandomBool(0.5) ? Utilities.RandomResourceImage() : null;
                ImageWidth = Constants.Random.Next(50, 100);
                ImageSubText = Utilities.GenerateWords(1);
                ImageSubTextColor = Color.Blue.ToString();
                Title = Utilities.RandomWords(2, 5);
                TitleColor = Color.Blue.ToString();
                SubTitle = Utilities.RandomWords(3, 5);
                SubTitleColor = Color.Black.ToString();
                Description = Utilities.RandomWords(10, 25);
                var styles = new List<string>() { "FrameCardViewStyle", "SimpleListViewStyle" };
                CellStyle = Utilities.RandomEntryFromList(styles);
            }
        }
        /// <summary>
        /// Re-runs the copy from Model without assigning a new model, for callers that changed the
        /// model's fields in place.
        /// </summary>
        public async Task UpdateItem()
        {
            await ModelUpdated();
        }

        protected async override Task ModelUpdated()
        {
            // With a null model nothing is reset, so the row keeps whatever values it already
            // shows.
            if(Model != null)
            {
                Image = Model.Image;
                ImageWidth = Model.ImageWidth;
                ImageSubText = Model.ImageSubText;
                ImageSubTextColor = Model.ImageSubTextColor;
                Title = Model.Title;
                TitleColor = Model.TitleColor;
                SubTitle = Model.SubTitle;
                SubTitleColor = Model.SubTitleColor;
                Description = Model.Description;
                DescriptionColor = Model.DescriptionColor;
                // This goes through the HasSeperator setter, which writes the same value back to
                // Model, so the two stay in step.
                HasSeperator = Model.HasSeperator;
                SeperatorColor = Model.SeperatorColor;
                FixedHeight = Model.FixedHeight;
            }
        }
    }
}
