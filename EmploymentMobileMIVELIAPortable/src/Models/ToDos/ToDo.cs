/*
 * One to-do entry: a string id, a derived type id, a type name, title, description, confirmable
 * and confirmed flags, an optional AppAction, a Category, a date and a free-form string-to-string
 * Details map.
 */
using System;
using System.Collections.Generic;

namespace Employment.Mobile.MIVELIA.Portable.Models.ToDos
{
    public class ToDo
    {
        public string Id { get; set; }

        public long DerivedTypeId { get; set; }

        public string ToDoType { get; set; }

        public string Title { get; set; }

        public string Description { get; set; }

        public bool IsConfirmable { get; set; }

        public bool IsConfirmed { get; set; }

        public AppAction AppAction { get; set; }

        public Category Category { get; set; }

        public DateTime ToDoDate { get; set; }

        public Dictionary<string, string> Details { get; set; }
    }
}
