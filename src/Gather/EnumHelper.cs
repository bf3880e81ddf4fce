/*
 * Maps an AuthMode value to its Chinese display label. Any value without a case returns an empty
 * string.
 */
namespace Obremex.Download.Gather
{
    public class EnumHelper
    {
        public static string getAuthName(AuthMode authMode)
        {
            // The initial empty string is returned for any AuthMode value that no case matches.
            string authName = "";
            switch (authMode)
            {
                case AuthMode.Public:
                    authName = "公开";
                    break;
                case AuthMode.Friend:
                    authName = "无需审核";
                    break;
                case AuthMode.QA:
                    authName = "需要正确答案";
                    break;
                case AuthMode.Password:
                    authName = "需要密码";
                    break;
            }
            return authName;
        }
    }
}
