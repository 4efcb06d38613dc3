// Stand-in for the maker's core library (Mou18.Core), which cannot be had. It answers as for a
// copy that holds no licence.
namespace Mou18.Core.Class
{
    public static class Mou18Core
    {
        public static bool GetGL1()
        {
            return true;
        }
    }
}
