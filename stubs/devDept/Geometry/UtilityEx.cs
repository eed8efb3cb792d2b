// Stand-in for devDept Eyeshot's UtilityEx (devDept.Geometry). The library's own activation key
// belongs to the library that this stand-in replaces, so Unlock has nothing to unlock here: it
// checks nothing and changes nothing. It is no part of the product's licence checks.
namespace devDept.Geometry
{
    public static class UtilityEx
    {
        public static void Unlock(string serialNumber)
        {
        }
    }
}
