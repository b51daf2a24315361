/*
 * Static helpers that wire menu XML to parameters. They attach EnableParameter children and a
 * button parameter to a parameter user, and parse a value list string into a key-to-text map.
 */
using System;
using System.Collections;
using System.Linq;
using System.Xml;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Interop.ParameterText;


namespace Lornevia.MenuManagement.MenuParameters
{
    public class ParameterHelperMethods
    {
        
        public static void SubscribeToEnableParameters(IParameterUser parameterUser, XmlNode menuItemNode, IServiceLocator locator)
        {
            XmlNodeList EnableParameterElements = menuItemNode.SelectNodes("EnableParameter");
            int index = 0;
            if (EnableParameterElements != null)
            {
                // The index is incremented inside the lazy Select as each element is enumerated,
                // so the EnableParameter objects receive 0, 1, 2 in document order.
                foreach (EnableParameter parameter in EnableParameterElements.Cast<XmlNode>().Select(node => new EnableParameter(node, locator, index++)))
                {
                    parameter.Advice(parameterUser);
                }
            }
        }

        public static IDisplayButtonParameter MakeParameter(IParameterUser parameterUser, XmlNode parameterNode, IServiceLocator locator)
        {
            IDisplayButtonParameter parameter = null;
            
            // A null node returns null. The parameter is advised to the user only when both the
            // user and the parameter exist.
            if (parameterNode != null)
            {
                ButtonParameter buttonParameter = new ButtonParameter(parameterNode, locator);
                parameter = buttonParameter.Parameter;

                if ((parameterUser != null) && (parameter != null))
                {
                    parameter.Advice(parameterUser);
                }
            }

			return parameter;
        }

        public static void FillMapList(string valueList, Hashtable valueListMap)
        {
            valueListMap.Clear();
            // ToCharArray makes every character of the separator string a split point.
            string[] values = valueList.Split(ParamAttributes.ValueListSeparator.ToCharArray());
            foreach (string value in values)
            {
                string[] map = value.Split(ParamAttributes.EnumSeparator.ToCharArray());
                // Entries that split into anything other than exactly two parts are skipped. A
                // repeated key makes Hashtable.Add throw ArgumentException.
                if (map.Length == 2)
                {
                    valueListMap.Add(map[0], map[1]);
                }
            }
        }
    }
}
