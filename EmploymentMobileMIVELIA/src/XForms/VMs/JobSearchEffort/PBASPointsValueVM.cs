/*
 * Shows one task's point value as text: ModelUpdated maps Model.PointValue into PointsValue, and
 * HasPointsValue follows from it.
 */
using System.Threading.Tasks;
using Employment.Mobile.MIVELIA.Portable.Models.JobSearchEffort;
using Employment.Mobile.MIVELIA.Portable.Services;
using Employment.Mobile.SystemPortable;
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.VMs.JobSearchEffort
{
    public class PBASPointsValueVM : BaseViewModel<TaskPointValue>
    {

        #region HasPointsValue
        /// <summary>
        /// Derived with no field of its own; it is true only when PointsValue is non-empty.
        /// </summary>
        public bool HasPointsValue
        {
            get => !string.IsNullOrEmpty(PointsValue);
        }
        #endregion

        #region PointsValue

        /// <summary>
        /// Holder for property PointsValue value
        /// </summary>
        private string _pointsValue;
        /// <summary>
        /// Gets or sets PointsValue value
        /// </summary>
        public string PointsValue
        {
            get { return _pointsValue; }
            set
            {
                // Raises a second change notice for HasPointsValue only when SetProperty reports
                // that PointsValue actually changed.
                if (SetProperty(ref _pointsValue, value))
                    OnPropertyChanged(nameof(HasPointsValue));
            }
        }

        #endregion

        public PBASPointsValueVM()
        {
            if (DesignMode.IsDesignModeEnabled)
            {
                PointsValue = $"{Constants.Random.Next(1, 20)}";
            }
        }

        protected override async Task ModelUpdated()
        {
            var points = Model?.PointValue;
            // A value of 5 gives "5" and 0 gives "No". A negative value, or a null Model or
            // PointValue (the comparison is then false), gives an empty string.
            PointsValue = points >= 0 ? points > 0 ? $"{points}" : "No" : string.Empty;
        }
    }
}
