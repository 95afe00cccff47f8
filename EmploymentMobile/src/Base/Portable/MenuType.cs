namespace Employment.Mobile.Base.Portable
{
    //To keep multiple applications' functional menus in sync,
    //we should not redefine the these 
    //menuType IDs as shown in the SAAS highlighted portion of the screen
    //applicable only for Local menus. Should not conflict with 
    //Highlighted IDs of the application. Should keep it this way.
    public enum MenuType
    { 
        /// <summary>
        /// Zero is the default for an unset MenuType.
        /// </summary>
        None = 0,

        //Common for all applications
        Home = 4,

        //LeftNavUnAuthenticated
        LeftNavUnAuthenticated = 5,
        /// <summary>
        /// Same value as LeftNavUnAuthenticated; both names map to 5, so a switch over MenuType
        /// cannot have a case for each.
        /// </summary>
        HomeLeft = 5,

        JobSectionLeft = 6,
        ProviderSectionLeft = 10,

        MyFavourite = 15,
        MyFavouriteLeft = 16,

        JobseekerDashboardLeft = 50,
        JobseekerDashboardPrivate = 51,
        JobseekerDashboardPublic = 52,

        JobseekerSettings = 70,

        //NotificationDetails
        NotificationDetails = 80,
        /// <summary>
        /// Separate id for the signed-in form of notification details, apart from 80.
        /// </summary>
        NotificationDetailsAuthenticated = 90,
       

        //ESC menus
        EmployerDashboard = 300,
        /// <summary>
        /// Ids in the 300s sit apart from the job seeker ids below 100.
        /// </summary>
        SecureHomeLeft = 310,

        //Identity specific Menus
        LeftNavPrivate = 311, //Authenticated User
        /// <summary>
        /// Adding local menu ids must not reuse any number above, because ids are shared across
        /// apps.
        /// </summary>
        LeftNavPublic = 312, //UnAuthenticated User

        //Menus seeded by the app: left nav items and frequent-use buttons
        MobileAuthenticatedUser = 320,
        MobileNonAuthenticatedUser = 321,
        ListAuthenticatedUser = 322,
        ListNonAuthenticatedUser = 323,
        Icon = 324,
        //Frequent buttons of employment services job seekers
        Jobseeker_Employment_Services = 325
    }
}
