/*
 * Holds a code type name and a current-only flag, with a list that starts empty for callers to
 * fill.
 */
namespace Employment.Mobile.Infrastructure.Adw
{
    using System.Collections.Generic;

    public class CodeTable
    {
        #region Constructor

        public CodeTable(string name, bool current)
        {
            this.Name = name;
            this.Current = current;
            // The list is never replaced, since its setter is private.
            this.Codes = new List<Code>();
        }
        #endregion Constructor

        #region Properties
        public string Name { get; private set; }
        public bool Current { get; private set; }
        public List<Code> Codes { get; private set; }
        #endregion
    }
}
