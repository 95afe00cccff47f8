/*
 * Holds one demerit record as public fields.
 */
using System;

namespace Employment.Mobile.MIVELIA.Portable
{
    public class Demerit
    {
        public int NonComplianceEventId;
        public string DemeritStatusCode;
        public DateTime DemeritDate;
        public byte DemeritPoints;
        public DateTime ExpiryDate;

        /// <summary>
        /// Active only when the status is exactly "Confirmed", compared case-sensitively; null or
        /// any other value is inactive.
        /// </summary>
        public bool IsActive()
        {
            return DemeritStatusCode == "Confirmed";
        }
    }
}
