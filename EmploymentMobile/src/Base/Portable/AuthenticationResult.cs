namespace Employment.Mobile.Base.Portable
{
    public enum AuthenticationResult
    {
        /// <summary>
        /// None is the enum's zero value, so an unset result reads None.
        /// </summary>
        None,
        InvalidAccess,
        OK,
        Cancel,
        Fail,
        Error,
        PoroRequired, // This is specific to Agent Portal so the AuthenticationService knows to upgrade the Required Resource to the AgentPortal.
        IntegrationPartnerCallbackContext,
        InvalidAccessLinked
    }
}
