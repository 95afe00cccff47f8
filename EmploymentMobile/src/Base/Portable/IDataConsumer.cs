/*
 * Contract for receiving link data as a string plus string key-value pairs.
 */
using System.Collections.Generic;

namespace Employment.Mobile.Base.Portable
{
    public interface IDataConsumer
    {
        string linkData { get; set; }
        Dictionary<string, string> data { get; set; }
    }
}
