/*
 * Two shapes: a request that names the friend by user name with intro text, and a reply that
 * carries the friend's ID and a message ID.
 */
using System.ComponentModel.DataAnnotations;

namespace AccessPoint.API.Models
{
    public class APIRequestAddFriends
    {
        [Required]
        public string UserName;   //friend UserName
        [Required]
        public string intro;
    }

    public class APIAddFriendsResponse
    {
        [Required]
        public long friendsid;    //friend uid
        [Required]
        public long MessageID;
    }
    
}
