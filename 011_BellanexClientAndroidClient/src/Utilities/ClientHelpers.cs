/*
 * Adds invitees to a school as teachers through the access point API and filters a group's member
 * list, both as extensions on ViewModelClient. Invitees are handled one at a time, each call
 * awaited before the next starts. UserComparer treats two users as equal when their Uid matches.
 */
using System;
using VoucherType = AccessPoint.API.Models.APIRelationshipVia;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Bellanex.AccessPoint.WebAPI;
using Bellanex.ChatClient;
using Bellanex.ChatClient.VM;
using Bellanex.Client.AndroidClient.Models;

namespace Bellanex.Client.AndroidClient.Utilities
{
    public static class ClientHelpers
    {
        /// <summary>
        /// Returns how many invitees were added, and an empty array yields 0. An exception for one
        /// invitee is swallowed and the loop goes on, so with three invitees where the second call
        /// throws, the result is 2.
        /// </summary>
        public static async Task<int> AddInstructors(this ViewModelClient client, long schoolId,
                                                     params Invitation[] invitees)
        {
            var successCount = 0;
            foreach (var invitee in invitees)
            {
                try
                {
                    // Phone invitees are added by mobile number and name, and Contact invitees by
                    // user id. Every other voucher type goes through the relationship call with
                    // both the type and the voucher.
                    switch (invitee.VoucherType)
                    {
                        case VoucherType.Phone:
                            await client.AccessPointClient.School
                                .AddTeacherByMobileAsync(schoolId, invitee.MobileNumber, invitee.Name)
                                .ConfigureAwait(false);
                            break;
                        case VoucherType.Contact:
                            await client.AccessPointClient.School
                                .AddTeacherFromContactsAsync(schoolId, invitee.UserId)
                                .ConfigureAwait(false);
                            break;
                        default:
                            await client.AccessPointClient.School
                                .AddTeacherByRelationshipAsync(schoolId, invitee.UserId,
                                                               invitee.VoucherType, invitee.Voucher)
                                .ConfigureAwait(false);
                            break;
                    }

                    ++successCount;
                }
                catch
                {
                } // Skip error when calling API
            }

            return successCount;
        }

        public static List<GroupMember> GetOtherGroupMembers(this ViewModelClient client, long groupId)
        {
            // Keeps only members whose Uid is not the client's own and is above 99999.
            return client.GetGroupMembersInfo(groupId)
                         .Where(x => x.Uid != client.Uid && x.Uid > 99999)
                         .ToList();
        }
    }

    public class UserComparer : IEqualityComparer<UserInfo>
    {
        /// <summary>
        /// Two null users compare equal, since both sides yield null.
        /// </summary>
        public bool Equals(UserInfo x, UserInfo y) => x?.Uid == y?.Uid;
        public int GetHashCode(UserInfo obj) => obj.Uid.GetHashCode();
    }
}
