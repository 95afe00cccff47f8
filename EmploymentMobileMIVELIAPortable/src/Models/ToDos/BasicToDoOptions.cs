/*
 * Display strings for a basic to-do: title and its colour, time, icon, and attendance colour,
 * image and text; even Time is a string.
 */
namespace Employment.Mobile.MIVELIA.Portable.Models.ToDos
{
    public class BasicToDoOptions
    {
        public string Title { get; set; }

        public string TitleTextColor { get; set; }

        public string Time { get; set; }

        public string Icon { get; set; }

        public string AttendanceColor { get; set; }

        public string AttendanceImage { get; set; }

        public string AttendanceText { get; set; }
    }
}
