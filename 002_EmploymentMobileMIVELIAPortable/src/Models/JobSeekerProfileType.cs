namespace Employment.Mobile.MIVELIA.Portable.Models
{
    /// <summary>
    /// None is the default for an unset profile.
    /// </summary>
    public enum JobSeekerProfileType
    {
        None,
        Private,
        Public,
        // Names the Forms code uses: a registered (JSR) job seeker is Private, a public (JSP) one Public
        Jobseeker = Private,
        Job_Seeker = Private,
        HD = Private,
        PublicJobseeker = Public
    }
}
