namespace AccessPoint.API.Models
{
    /// <summary>
    /// Signs up a new account with the mobile number and its SMS code.
    /// </summary>
    public class APIRegisterViewModels
    {
        public string Name { get; set; }
        public string MobileCode { get; set; }
        public string MobileNum { get; set; }
        public string Password { get; set; }
        public string ConfirmPassword { get; set; }
    }
}
