/*
 * A null test usable on any object.
 */
namespace Alpaca
{
    public static class ObjectExtension
    {
        public static bool IsNull(this object obj)
        {
            return obj == null;
        }
    }
}
