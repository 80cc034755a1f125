/*
 * Requires an integer Error and a string Results, both readable and writable.
 */
namespace AccessPoint.API.V1.Models
{
    public interface ICompatiableInfo
    {
        int Error { get; set; }

        string Results { get; set; }
    }
}
