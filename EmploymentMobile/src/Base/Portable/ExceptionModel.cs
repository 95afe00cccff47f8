/*
 * Stores an exception message with its timestamp as a SQLite row, with an auto-incremented integer
 * key in the _id column. The parameterless constructor lets the ORM create instances.
 */
using System;
using SQLite;

namespace Employment.Mobile.Base.Portable
{
    public class ExceptionModel
    {
        public ExceptionModel()
        {
        }

        public ExceptionModel(DateTime timestamp, string message)
        {
            Timestamp = timestamp;
            Message = message;
        }

        [PrimaryKey, AutoIncrement, Column("_id")]
        public int ID { get; set; }

        public DateTime Timestamp { get; set; }

        public string Message { get; set; }
    }
}
