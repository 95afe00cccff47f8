/*
 * Holds the selectable types of points activities and passes the chosen one on. The view binds
 * PointsTypes and SelectedPointsType. It then calls ChangeSelectedPointsType, which sends the
 * selected TaskPointValue in a "ReportPoints.AddPointsActivity" message with a string sender and
 * clears the selection. In design mode the list is filled with random placeholder names.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Employment.Mobile.MIVELIA.Portable.Models.JobSearchEffort;
using Employment.Mobile.MIVELIA.XForms.VMs.Common;
using Employment.Mobile.Base.Portable.Helpers;
using Employment.Mobile.SystemPortable;
using Serilog;
using Xamarin.Forms;

namespace Employment.Mobile.MIVELIA.XForms.VMs.JobSearchEffort
{
    public class PBASReportPointsVM : BaseViewModel
    {
        #region Fields

        private TaskPointValue _selectedPointsType;
        private ObservableCollection<TaskPointValue> _pointsTypes;

        #endregion

        #region Properties

        public TaskPointValue SelectedPointsType
        {
            get { return _selectedPointsType; }
            set { SetProperty(ref _selectedPointsType, value); }
        }

        public ObservableCollection<TaskPointValue> PointsTypes
        {
            get { return _pointsTypes; }
            set { SetProperty(ref _pointsTypes, value); }
        }

        #endregion

        #region Constructors

        public PBASReportPointsVM()
        {
            // Designer previews build random task names and sometimes preselect one.
            if (DesignMode.IsDesignModeEnabled)
            {
                var points = new List<TaskPointValue>();
                for (var i = 0; i < Constants.Random.Next(5) + 2; i++)
                {
                    points.Add(new TaskPointValue()
                    {
                        MiveliaActivationTaskName = Utilities.RandomWords(3, 5)
                    });
                }
                PointsTypes = new ObservableCollection<TaskPointValue>(points);

                if (PointsTypes.Any() && Utilities.RandomBool())
                {
                    SelectedPointsType = Utilities.RandomEntryFromList(points);
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Does nothing when no type is selected, so calls made when the selection is cleared are
        /// ignored. Setting SelectedPointsType back to null after sending lets the same type be
        /// picked again.
        /// </summary>
        public void ChangeSelectedPointsType()
        {
            if (SelectedPointsType != null)
            {
                Log.Verbose($"PageVM.ChangeSelectedPointsType : {SelectedPointsType}");

                MessagingCenter.Send("GenericStringSource", "ReportPoints.AddPointsActivity",
                    SelectedPointsType);

                SelectedPointsType = null;
            }
        }

        #endregion
    }
}
