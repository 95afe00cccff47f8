/*
 * Holds a graph table read from JSON: description, type code, three column headings and a list of
 * GraphRow entries.
 */
#region

using System.Collections.Generic;
using Newtonsoft.Json;

#endregion

namespace Employment.Mobile.MIVELIA.Portable.Models.JobOutlook
{
    public class GraphTable
    {
        /// <summary>
        /// Each JsonProperty name matches its C# property name, so the JSON keys stay the same even
        /// if a property is renamed.
        /// </summary>
        [JsonProperty("Description")]
        public string Description { get; set; }

        [JsonProperty("TypeCode")]
        public string TypeCode { get; set; }

        [JsonProperty("ColumnOneName")]
        public string ColumnOneName { get; set; }

        [JsonProperty("ColumnTwoName")]
        public string ColumnTwoName { get; set; }

        [JsonProperty("ColumnThreeName")]
        public string ColumnThreeName { get; set; }

        /// <summary>
        /// GraphRow holds only two value columns, even though this table names three.
        /// </summary>
        [JsonProperty("Rows")]
        public List<GraphRow> Rows { get; set; }
    }
}
