/*
 * Gathers the arguments of a related-code lookup: the code type name, the search code, which side
 * it matches and the current-only flag, with a list that starts empty for results.
 */
namespace Employment.Mobile.Infrastructure.Adw
{
    using System.Collections.Generic;

    public class RelatedCodeTable
    {
        #region Constructor

        public RelatedCodeTable(string name, string searchCode, bool dominant, bool current)
        {
            this.Name = name;
            this.Current = current;
            this.SearchCode = searchCode;
            this.Dominant = dominant;
            // The setter is private, so the list object stays fixed while callers add to it.
            this.Codes = new List<RelatedCode>();
        }
        #endregion Constructor

        #region Properties
        public string Name { get; internal set; }
        public bool Current { get; internal set; }
        public string SearchCode { get; internal set; }
        public bool Dominant { get; internal set; }
        public List<RelatedCode> Codes { get; private set; }
        #endregion

    }
}
