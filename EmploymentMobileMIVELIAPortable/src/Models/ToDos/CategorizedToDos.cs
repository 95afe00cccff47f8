using System.Collections.Generic;

namespace Employment.Mobile.MIVELIA.Portable.Models.ToDos
{
    /// <summary>
    /// To-do items grouped by when they fall due.
    /// </summary>
    public class CategorizedToDos
    {
        public List<ToDo> Outstanding { get; set; }

        public List<ToDo> Upcoming { get; set; }

        public List<ToDo> Today { get; set; }

        public List<ToDo> Historical { get; set; }

        /// <summary>
        /// Set by the sender, not computed from the lists here, so it can disagree with them.
        /// </summary>
        public bool HasEvents { get; set; }
    }
}
