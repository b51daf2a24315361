/*
 * Creates a new parameter object whose concrete class matches the type argument. It tests
 * typeof(T) for exact equality against int, bool, ulong, float, double and string, in that order;
 * ulong maps to LongLongParameter.
 */
namespace Lornevia.CommonAndInterfaces.Utility.Parameter.Provider
{
    using Lornevia.CommonAndInterfaces.InteropInterfaces;

    public static class GenericParameterFactory
    {
        public static IParameter CreateParameter<T>()
        {
            if (typeof(T) == typeof(int))
                return new IntParameter();
            if (typeof(T) == typeof(bool))
                return new BoolParameter();
            if (typeof(T) == typeof(ulong))
                return new LongLongParameter();
            if (typeof(T) == typeof(float))
                return new FloatParameter();
            if (typeof(T) == typeof(double))
                return new DoubleParameter();
            if (typeof(T) == typeof(string))
                return new StringParameter();
            
            // Any other type argument, including long or a nullable form of these types, yields
            // null.
            return null;
        }
        
    }
}
