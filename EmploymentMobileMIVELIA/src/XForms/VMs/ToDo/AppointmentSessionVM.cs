/*
 * Wraps an AppointmentSession for data binding. When a value changes and a model is attached, the
 * setter copies the new value into the model, so edits in the view reach the object sent for
 * confirmation. With the parameterless constructor no model is attached, and values stay only in
 * the wrapper.
 */
using Employment.Mobile.MIVELIA.Portable.Models;
using Employment.Mobile.MIVELIA.XForms.VMs.Common;

namespace Employment.Mobile.MIVELIA.XForms.VMs.ToDo
{
    public class AppointmentSessionVM : NotifiablePropertyModel
    {
        public AppointmentSession AppointmentSession { get; set; }

        string _name;
        public string Name
        {
            get => _name;
            set
            {
                if (SetProperty(ref _name, value) && AppointmentSession != null)
                {
                    AppointmentSession.Name = Name;
                }
            }
        }

        string _referenceCode;
        public string ReferenceCode
        {
            get => _referenceCode;
            set
            {
                if (SetProperty(ref _referenceCode, value) && AppointmentSession != null)
                {
                    AppointmentSession.ReferenceCode = ReferenceCode;
                }
            }
        }

        bool _confirmed;
        public bool Confirmed
        {
            get => _confirmed;
            set
            {
                if (SetProperty(ref _confirmed, value) && AppointmentSession != null)
                {
                    AppointmentSession.Confirmed = Confirmed;
                }
            }
        }

        public AppointmentSessionVM() { }

        /// <summary>
        /// The model is attached before the property assignments, so each setter writes the same
        /// value back into it. A null argument throws when Name is read.
        /// </summary>
        public AppointmentSessionVM(AppointmentSession appointmentSession)
        {
            AppointmentSession = appointmentSession;
            Name = AppointmentSession.Name;
            ReferenceCode = AppointmentSession.ReferenceCode;
            Confirmed = AppointmentSession.Confirmed;
        }

    }
}
