/*
 * Describes a stored set of files as JSON: a relative path, the file names under it and a
 * timestamp, each mapped by an explicit member name.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Employment.Mobile.Base.Portable
{
    public class FileStorage
    {
        [JsonProperty("RelativePath")]
        public string RelativePath
        {
            get;
            set;
        }

        [JsonProperty("FileNames")]
        public List<string> FileNames
        {
            get;
            set;
        }

        [JsonProperty("TimeStamp")]
        public DateTime TimeStamp
        {
            get;
            set;
        }
    }

}
