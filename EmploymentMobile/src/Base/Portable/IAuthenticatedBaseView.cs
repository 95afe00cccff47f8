namespace Employment.Mobile.Base.Portable
{
    /// <summary>
    /// This is actually a platform independent View
    /// </summary>
    public interface IAuthenticatedBaseView : IBaseView
    {
        /// <summary>
        /// CircumventAuthorization means that no Scope or Role requests are made when the authenticator is initialised. Signified by Agent Portal Clients and Selfhelp Portal clients
        /// who do not need to manage access control 
        /// </summary>
        bool CircumventAuthorization { get; set; }
    }
}
