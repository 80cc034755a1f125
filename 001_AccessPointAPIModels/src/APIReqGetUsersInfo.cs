/*
 * Pairs an ID with an APIRelationshipVia value held in RouteBy.
 */
using Bellanex.Interfaces;
using System.ComponentModel.DataAnnotations;

namespace AccessPoint.API.Models
{
    public class APIReqGetUsersInfo
    {
        public APIRelationshipVia RouteBy;
        public long Id;
    }

    
}
