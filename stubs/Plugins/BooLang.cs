// Stand-in for Boo.Lang (the Boo runtime that Unity shipped), which NuGet doesn't serve: only its
// List<T>, used by WindowBackgrounds.
namespace Boo.Lang
{
    public class List<T> : System.Collections.Generic.List<T>
    {
    }
}
