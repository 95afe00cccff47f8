/*
 * One provider row whose OrgName, site, address and suburb-state-postcode text are write-only.
 */
using System;
namespace Employment.Mobile.MIVELIA.Portable
{
    public interface IProviderChoiceItemView
    {

        String OrgName { set; }
        String SiteDescription { set; }
        String Address { set; }
        String SuburbStatePostcode { set; }
    }
}
