// Stand-in for DigitalRune's licensing entry point (DigitalRune.Licensing). The serial number
// belongs to the library that this stand-in replaces, so there is nothing to register here: the
// call checks nothing and changes nothing. It is no part of the product's licence checks.
namespace DigitalRune
{
    public static class Licensing
    {
        public static void AddSerialNumber(string serialNumber)
        {
        }
    }
}
