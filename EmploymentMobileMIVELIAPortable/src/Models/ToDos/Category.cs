/*
 * To-do categories numbered 1 to 6, so zero names no member.
 */
namespace Employment.Mobile.MIVELIA.Portable.Models.ToDos
{
    public enum Category
    {
        None = 1,
        Outstanding = 2,
        Upcoming = 3,
        Today = 4,
        Historical = 5,
        Talent = 6
    }
}
