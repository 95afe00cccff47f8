using System.ComponentModel;

namespace Employment.Mobile.Base.Portable
{
    /// <summary>
    /// This is the digital type assocaited with YSR in order to find out if someone is participating 
    /// in NEST, OEST, etc
    /// </summary>
    public enum DigitalType
    {
        /// <summary>
        /// The Description text is for display. Undefined is the zero default and differs from
        /// None, which means not online servicing.
        /// </summary>
        [Description("Undefined")]
        Undefined, 
        [Description("New Employment Services Trial")]
        Nest,
        [Description("Online Employment Services Trial")]
        Oest,
        [Description("Online Employment Services Trial Voluntary")]
        Oestv,
        [Description("Not Online Servicing")]
        None,
        Type1,
        Type2,
        Employment,
        Transition,
        DigitalVolunteers
    }
}
