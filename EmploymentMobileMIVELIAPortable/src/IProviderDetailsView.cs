/*
 * Provider details screen with readable site, contract, specialty, address, HTML and GeoPosition
 * fields, a favourite flag, and calls to bind data and close.
 */
using System;
using Employment.Mobile.Base.Portable;
namespace Employment.Mobile.MIVELIA.Portable
{
    public interface IProviderDetailsView : IBaseView
    {
        String SiteCode { set; get; }
        String ContractType { set; get; }
        String SpecialtyType { set; get; }
        bool IsFavourite { set; get; }
        string HtmlContent { set; get; }
        String Address { set; get; }
        GeoPosition Location { set; get; }
        void BindData();
        void CloseView();
    }
}
