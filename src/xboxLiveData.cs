using HtmlAgilityPack;
using xbox360MediaInterface;

namespace xbox360MediaInterface {

    /// <summary>
    /// Carries no fields, so getLiveData always returns an empty instance.
    /// </summary>
    public class xboxLiveData {

    }
}
