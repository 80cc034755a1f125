/*
 * Pairs a long school ID with a byte of store options.
 */
namespace AccessPoint.API.V1.Models
{
    public class APISetSchoolStoreOptions
    {
        public long School_ID { get; set; }
        public byte StoreOptions { get; set; }
    }
}
