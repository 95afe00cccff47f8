/*
 * Identifies a to-do by id, foreign id and entity type, together with workflow and activity type
 * ids.
 */
namespace Employment.Mobile.MIVELIA.Portable.Models.ToDos
{
    public class ToDoOptions
    {
        public string Id { get; set; }

        public string ForeignId { get; set; }

        public string EntityType { get; set; }

        public int WorkflowTypeId { get; set; }

        public int WorkflowActivityTypeId { get; set; }
    }
}
