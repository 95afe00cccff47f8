/*
 * Generic view model holding a typed Model. Assigning Model starts the ModelUpdated hook without
 * waiting for it, and InjectModel turns JSON text into a T, assigns it and then awaits
 * ModelInjected.
 */
using System;
using System.Threading.Tasks;
using Employment.Mobile.Base.Portable.Helpers;
using Newtonsoft.Json;
using Employment.Mobile.MIVELIA.XForms.Models;
using Serilog;

namespace Employment.Mobile.MIVELIA.XForms.VMs
{
    public class BaseViewModel<T> : BaseViewModel where T : class
    {
        private T _model;

        public T Model
        {
            get => _model;
            set
            {
                _model = value;
                RunModelUpdated();
            }
        }

        /// <summary>
        /// The setter cannot await this, so any ModelUpdated failure is caught and logged here
        /// instead of reaching the setter's caller.
        /// </summary>
        private async void RunModelUpdated()
        {
            try
            {
                await ModelUpdated();
            }
            catch (Exception ex)
            {
                Log.Error(ex, $"BaseViewModel.RunModelUpdated: {GetType().Name}.ModelUpdated failed");
            }
        }

        protected virtual async Task ModelInjected()
        {

        }

        public sealed override async void InjectModel(string data)
        {
            // Null or empty input, or input that Utilities.IsJson rejects, is ignored and Model
            // keeps its value.
            if(!string.IsNullOrEmpty(data) && Utilities.IsJson(data))
            {
                var _data = JsonConvert.DeserializeObject<T>(data);
                if (_data != null)
                {
                    // ModelUpdated is started here but not awaited, so it may still be running
                    // when ModelInjected begins.
                    this.Model = _data;
                    await ModelInjected();
                }
            }
        }

        protected virtual async Task ModelUpdated()
        {

        }
    }
}
