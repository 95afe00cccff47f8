/*
 * Holds activation task view models as a list under one name, so grouped list views can show a
 * header per group.
 */
using System.Collections.Generic;
using Employment.Mobile.MIVELIA.XForms.VMs.JobSearchEffort;

namespace Employment.Mobile.MIVELIA.XForms.Models
{
    public class ActivationTaskGroup : List<PBASActivationTaskVM>
    {
        
        public string Name { get; private set; }

        /// <summary>
        /// The base constructor copies the given list, so later changes to it don't reach the
        /// group, and a null list throws.
        /// </summary>
        public ActivationTaskGroup(string name, List<PBASActivationTaskVM> activationTaskVMs)
            : base (activationTaskVMs)
        {
            Name = name;
        }

    }
}
