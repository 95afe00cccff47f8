/*
 * Holds one calendar account as plain settable properties, plus a numeric view of the string Id
 * that is left out of JSON.
 */
using Newtonsoft.Json;

namespace Employment.Mobile.MIVELIA.Portable
{
    public class AccountCalendar
    {
        #region Public Properties

        [JsonIgnore]
        public long IdAsLong
        {
            get
            {
                long id;
                // TryParse leaves id at 0 when Id is null or not a whole number, so "abc" gives 0.
                long.TryParse(Id, out id);

                return id;
            }
        }

        public string Id { get; set; }

        public string DisplayName { get; set; }

        public string AccountName { get; set; }

        public string AccountType { get; set; }

        public bool IsSelected { get; set; }

        #endregion
    }
}
