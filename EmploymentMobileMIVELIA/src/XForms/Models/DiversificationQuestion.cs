/*
 * Pairs an AdwCode with a selection flag whose setter goes through the base SetProperty.
 */
using Employment.Mobile.Base.Portable;
using Employment.Mobile.MIVELIA.XForms.VMs.Common;

namespace Employment.Mobile.MIVELIA.XForms.Models
{
    public class DiversificationQuestion : NotifiablePropertyModel
    {
        private bool _isSelected;

        /// <summary>
        /// A plain auto-property, so assigning it doesn't go through SetProperty.
        /// </summary>
        public AdwCode AdwCode { get; set; }

        public bool IsSelected
        {
            get { return _isSelected; }
            set { SetProperty(ref _isSelected, value); }
        }
    }
}
