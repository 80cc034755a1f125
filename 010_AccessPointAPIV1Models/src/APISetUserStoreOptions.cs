/*
 * Holds a single byte of store options.
 */
namespace AccessPoint.API.V1.Models
{
    public class APISetUserStoreOptions
    {
        public byte StoreOptions { get; set; }
    }
}
