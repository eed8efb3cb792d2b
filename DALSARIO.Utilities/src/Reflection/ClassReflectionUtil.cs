/*
 * Reads or writes a public property by name through reflection. An unknown name makes GetProperty
 * return null, so the call then throws NullReferenceException.
 */
namespace DALSARIO.Utilities.Reflection
{
    public static class ClassReflectionUtil
    {
        public static object GetPropValue(this object src, string propName) 
            => src.GetType().GetProperty(propName).GetValue(src, null);

        public static void SetPropValue(this object src, string propName, object val)
            => src.GetType().GetProperty(propName).SetValue(src, val);
    }
}
