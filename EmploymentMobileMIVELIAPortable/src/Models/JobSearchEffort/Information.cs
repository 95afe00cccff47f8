namespace Employment.Mobile.MIVELIA.Portable.Models.JobSearchEffort
{
    /// <summary>
    /// Used to capture information about the Point tasks during assessment 
    /// </summary>
    public class Information
    {
        /// <summary>
        /// Message text shown with the task, of the kind given by InformationType.
        /// </summary>
        public string Message { get; set; }

        public InformationType InformationType { get; set; }
    }
}
