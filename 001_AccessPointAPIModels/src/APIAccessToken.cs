/*
 * Holds an access token alongside an integer type, a base folder and a path name.
 */
using System;

namespace AccessPoint.API.Models
{
    public class APIAccessToken
    {
        public int Type;
        public string BaseFolder;
        public string PathName;
        public string AccessToken;
    }
}
