/*
 * Static color strings for rich-text color tags, all initialised empty and assignable at runtime.
 */
namespace XiuZhen.Data
{
    public static class Colors
    {
        public static string White = "";

        public static string Green = "";

        public static string Blue = "";

        public static string Purple = "";

        public static string Orange = "";

        public static string Red = "";

        public static string Gold = "";
    }
}
