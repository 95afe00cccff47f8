/*
 * Pairs a Key string with a ModelJson string as public fields.
 */
namespace Employment.Mobile.MIVELIA.Portable
{
    public class TestDataModel
    {
        public string Key;
        public string ModelJson;
    }
}
