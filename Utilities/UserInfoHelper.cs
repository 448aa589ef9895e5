/*
 * The signed-in user's session: set from the login reply and read when requests are built.
 */
namespace Utilities
{
    public static class UserInfoHelper
    {
        public static string LoginName { get; set; }
        public static string Password { get; set; }
        public static string UserId { get; set; }
        public static string AccountName { get; set; }
        public static string TokenID { get; set; }
        public static string IP { get; set; }
        public static string MAC { get; set; }
    }
}
