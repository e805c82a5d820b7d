/*
 * Pairs two LsssUser instances in two properties, both set by the constructor as given, with no
 * null checks.
 */
namespace GALMEZA.LSSS.Database.Models
{
    public class LsssUserResult
    {
        public LsssUserResult(LsssUser adminUser, LsssUser galmezaAdminUser)
        {
            AdminUser = adminUser;
            GALMEZAAdminUser = galmezaAdminUser;
        }

        public LsssUser AdminUser { get; set; }
        public LsssUser GALMEZAAdminUser { get; set; }
    }
}
