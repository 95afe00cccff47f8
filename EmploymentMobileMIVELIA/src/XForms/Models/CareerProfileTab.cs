/*
 * Lists the seven career profile tabs, from MyProfile through Occupations.
 */
namespace Employment.Mobile.MIVELIA.XForms.Models
{
    public enum CareerProfileTab
    { 
        MyProfile,
        WorkHistory,
        EducationHistory,
        Licences,
        Skills,
        Locations,
        Occupations,
    }
}
