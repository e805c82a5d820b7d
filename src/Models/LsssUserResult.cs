namespace GALMEZA.LSSS.Database.Models
{
    public class LsssUserResult
    {
        public LsssUserResult(LsssUser adminUser, LsssUser galmeZaAdminUser)
        {
            AdminUser = adminUser;
            GALMEZAAdminUser = galmeZaAdminUser;
        }

        public LsssUser AdminUser { get; set; }
        public LsssUser GALMEZAAdminUser { get; set; }
    }
}
