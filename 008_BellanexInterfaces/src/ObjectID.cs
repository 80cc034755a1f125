/*
 * Identifies a user or group by Uid and UidType, with value equality over both.
 */
namespace Bellanex.Interfaces
{
    public class ObjectID
    {

        /// <summary>
        /// 用户或群的UID
        /// </summary>
        public long Uid { get; set; }

        /// <summary>
        /// Uid类型，0-用户群，20-学校群，21-班级群,和数据库Uid表中的类型对应
        /// </summary>
        public int UidType { get; set; }
        /// <summary>重载Hash方法</summary>
        /// <returns>Hash值</returns>
        public override int GetHashCode()
        {
            // XOR of both hashes, e.g. Uid 5 with type 0 gives 5, type 20 gives 5 ^ 20 = 17.
            return Uid.GetHashCode() ^ UidType.GetHashCode();
        }

        /// <summary>重载Equals方法</summary>
        /// <param name="obj">其它对象</param>
        /// <returns>是否相等</returns>
        public override bool Equals(object obj)
        {

            ObjectID other = obj as ObjectID;
            // Null or a non-ObjectID argument gives false; otherwise both fields must match.
            return null != other && other.UidType == UidType && other.Uid == Uid;
        }
    }
}
