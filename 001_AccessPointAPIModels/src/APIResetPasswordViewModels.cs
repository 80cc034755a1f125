namespace AccessPoint.API.Models
{
    /// <summary>
    /// Sets a new password for the account of the mobile number, checked by its SMS code.
    /// </summary>
    public class APIResetPasswordViewModels
    {
        public string MobileCode { get; set; }
        public string MobileNum { get; set; }
        public string Password { get; set; }
        public string ConfirmPassword { get; set; }
    }
}
