using System;
using System.Linq;

namespace Lornevia.CommonAndInterfaces.Utility.StructuredStorage
{
    public class ConversionUtils
    {
        public const Char ArrayDelimiter = ';';

        //Methods to convert between strings and array of Content_types, Represented by a string looking like this: "a;b;c"
        public static T[] Str2Array<T>(string value, T[] undefValue, Converter<string, T> convert)
        {
            if (String.IsNullOrEmpty(value))
            {
                return undefValue;
            }

            // An exception from convert propagates here, unlike in Str2Value.
            return value.Split(ArrayDelimiter).Select(s => convert(s)).ToArray();
        }

        public static string Array2Str<T>(T[] value, Converter<T, string> convert)
        {
            string arrayAsString = string.Empty;
            // A null array throws; an empty array yields an empty string.
            for (int i = 0; i < value.Length; i++)
            {
                if (i > 0) arrayAsString = arrayAsString + ";";
                arrayAsString = arrayAsString + convert(value[i]);
            }
            return arrayAsString;
        }

        /// <summary>
        /// Returns false and leaves defValue for empty input or when convert throws.
        /// </summary>
        public static bool Str2Value<T>(string value, out T resVal, T defValue, Converter<string, T> convert)
        {
            resVal = defValue;
            if (String.IsNullOrEmpty(value))
            {
                return false;
            }

            try
            {
                resVal = convert(value);
                return true;
            }
            catch (Exception)
            {
                resVal = defValue;
                return false;
            }
        }
    }
}
