/*
 * Stores one diversification declaration: the selected option strings, an optional free-text
 * answer and an optional creation time.
 */
using System;
using System.Collections.Generic;

namespace Employment.Mobile.MIVELIA.Portable.Models.Diversification
{
    public class DiversificationDeclaration
    {
        public long DiversificationDeclarationId { get; set; }
        /// <summary>
        /// There is no empty default, so this is null until it is set.
        /// </summary>
        public IEnumerable<string> DiversificationDeclarationOptions { get; set; }
        public string TextAnswer { get; set; }
        public DateTime? CreatedOn { get; set; }
    }
}
