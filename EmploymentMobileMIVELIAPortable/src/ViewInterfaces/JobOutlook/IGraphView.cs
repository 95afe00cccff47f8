/*
 * Graph view contract: fill a graph from a GraphTable, and asynchronously show more information
 * from a description and lines of free text.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using Employment.Mobile.MIVELIA.Portable.Models.JobOutlook;
using Employment.Mobile.Base.Portable;

namespace Employment.Mobile.MIVELIA.Portable.ViewInterfaces.JobOutlook
{
    public interface IGraphView : IViewBuilder
    {
        void PopulateGraph(GraphTable data);

        Task DisplayMoreInformation(string description, List<string> freeText);
    }
}
