/*
 * One row of a graph table: a row name and two column values, all held as strings.
 */
namespace Employment.Mobile.MIVELIA.Portable.Models.JobOutlook
{
    public class GraphRow
    {
        public string RowName { get; set; }

        public string ColumnOne { get; set; }

        public string ColumnTwo { get; set; }
    }
}
