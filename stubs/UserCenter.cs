// Stand-in for the maker's sign-in service (UserCenter): its token type only; nobody signs in here.
namespace UserCenter
{
    public class UcMacToken
    {
    }
}
