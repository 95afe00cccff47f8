/*
 * Search-list view contract: the caller reads the typed text, sets write-only error text, shows
 * string results, and gets the chosen item back through NavigateBack.
 */
using System.Collections.Generic;
using Employment.Mobile.Base.Portable;

namespace Employment.Mobile.MIVELIA.Portable
{
    public interface ISearchListView : IBaseView
    {
        string ErrorMessage { set; }
        string TextEnter { get; }
        
        void OnSearchTextChange();
        void OnSearchTextSubmit();
        void ShowList(List<string> items);
        void OnRowSelect(int position);
        void NavigateBack(bool result, string selectedItem = "");
    }
}
