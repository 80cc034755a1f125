/*
 * Shared reply shape: an integer error code, an error message, and results carried as a single
 * string.
 */
namespace AccessPoint.API.Models
{
    public class APICommonResponse
    {
        public int ErrorCode;
        public string ErrorMessage;
        public string Results;
    }
}
