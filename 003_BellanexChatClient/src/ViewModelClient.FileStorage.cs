/*
 * Exposes the user's general and media storage paths, which are only available once the client has
 * been initialised. Reading either path before then throws InvalidOperationException instead of
 * returning null.
 */
using Bellanex.Chat.Common.Protocol;
using Bellanex.ChatClient.VM;
using NLog;
using Bellanex.RestClient.Core;
using System;
using System.Collections.Concurrent;
using Newtonsoft.Json;
using Bellanex.AccessPoint.WebAPI;
using Bellanex.AppLink;
using Bellanex.ChatClient.Global;
using Bellanex.Interfaces;
using Bellanex.Models.Common;
using AccessPoint.API;
using AccessPoint.API.Models;
using AccessPointInterface;

namespace Bellanex.ChatClient
{
    public partial class ViewModelClient : IDisposable, IDYHCredentialProvider
    {
        public string UserFileStorage
        {
            get
            {
                // A null backing field is treated as not initialised yet. The value is returned as
                // stored.
                if (userFileStorage != null)
                {
                    return userFileStorage;
                }
                throw new InvalidOperationException("Init client first!");
            }
        }
        public string UserMediaFileStorage
        {
            get
            {
                // Same guard as UserFileStorage, applied to the media path.
                if (userMediaFileStorage != null)
                {
                    return userMediaFileStorage;
                }
                throw new InvalidOperationException("Init client first!");
            }
        }
    }
}
