/*
 * Holds the shared IWebAPI client but defines no request methods.
 */
using Bellanex.RestClient;

namespace Bellanex.AccessPoint.WebAPI {
    public class MessageAPI {

        private IWebAPI _API;

        public MessageAPI(IWebAPI api) {
            _API = api;
        }
    }
}
