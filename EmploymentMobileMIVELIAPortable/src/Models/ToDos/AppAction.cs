/*
 * Action data for a to-do: an ActionType value with a link, text and an extra details string.
 */
namespace Employment.Mobile.MIVELIA.Portable.Models.ToDos
{
    public class AppAction
    {
        public ActionType ActionType { get; set; }

        public string ActionLink { get; set; }

        public string ActionText { get; set; }

        public string DetailsAddendum { get; set; }
    }
}
