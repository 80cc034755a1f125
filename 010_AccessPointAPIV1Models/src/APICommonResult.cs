/*
 * Defines a result envelope of a success flag, a code string and a message, with a generic form
 * that adds a typed Result. Two variants also implement ICompatiableInfo, adding an integer error
 * and a results string that their constructors set. No constructor sets Message, so it stays null
 * until assigned.
 */
namespace AccessPoint.API.V1.Models
{
    public class APICommonResult
    {
        public APICommonResult(bool success, string code)
        {
            this.Success = success;
            this.Code = code;
        }

        public bool Success { get; set; }
        public string Code { get; set; }
        public string Message { get; set; }
    }

    public class APICommonResultWithCompatiableInfo : APICommonResult, ICompatiableInfo
    {
        public APICommonResultWithCompatiableInfo(bool success, string code, int error, string results = null) 
            : base(success, code)
        {
            this.Error = error;
            this.Results = results;
        }
        public int Error { get; set; }
        public string Results { get; set; }
    }

    /// <summary>
    /// The constructor leaves Result unset, so it holds default(T) until assigned, for example null
    /// for a string or 0 for an int.
    /// </summary>
    public class APICommonResult<T> : APICommonResult
    {
        public APICommonResult(bool success, string code) : base(success, code)
        {
        }

        public T Result { get; set; }
    }

    /// <summary>
    /// This repeats the Error and Results members because C# allows only one base class, so it
    /// cannot inherit both APICommonResult&lt;T&gt; and the non-generic compatible variant.
    /// </summary>
    public class APICommonResultWithCompatiableInfo<T> : APICommonResult<T>, ICompatiableInfo
    {
        public APICommonResultWithCompatiableInfo(bool success, string code, int error, string results = null) 
            : base(success, code)
        {
            this.Error = error;
            this.Results = results;
        }
        public int Error { get; set; }
        public string Results { get; set; }
    }
}
