namespace Jobs8
{
    // The kits of Jobs5 and Jobs6 reach private members; this one names them once for Jobs8.
    static class Kit
    {
        public static object Call(object target, string name, params object[] args) => Jobs6.Jobs6Kit.Call(target, name, args);
        public static object Get(object target, string name) => Jobs6.Jobs6Kit.Get(target, name);
        public static void Set(object target, string name, object value) => Jobs6.Jobs6Kit.Set(target, name, value);
    }
}
