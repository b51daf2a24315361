/*
 * Parses arguments of the form name:value into a dictionary that RegistryBrowser queries by name.
 * Only the first colon separates the name from the value, so a path argument keeps its drive
 * colon.
 */
using System;
using System.Collections.Generic;
using RegistryStoreRestore;

namespace RegistryStoreRestore
{
  
    public class CommandLineInterpreter
    {
        private const bool Stop = false;

        Dictionary<string, string> dictionaryCommands = new Dictionary<string, string>(3); // Predefined for the 3 arguments that can be passed.

        public CommandLineInterpreter(string[] args)
        {
            foreach (string arg in args)
            {
                // Example: s:C:\defs\app.xml splits into s, C and \defs\app.xml, and the loop
                // below rejoins the value as C:\defs\app.xml. An argument with no colon throws
                // IndexOutOfRangeException, an empty value throws ArgumentException, and a
                // repeated name makes Dictionary.Add throw.
                string[] inputCommand = arg.Split(':');
                string inputValue = inputCommand[1];
                if (inputCommand[1].Length == 0)
                {
                    throw new ArgumentException("Argument lenght was zero");
                }

                if (inputCommand.Length > 2)  // changes for directories to read also stop at ":"
                {
                    for (int i = 2; i < inputCommand.Length; i++)
                    {
                        inputValue += ":";
                        inputValue += inputCommand[i];
                    }
                }

                dictionaryCommands.Add(inputCommand[0], inputValue);
            }
        }

        /// <summary>
        /// Returns an empty string for an unknown name; callers check the result's Length to tell
        /// whether an argument was given.
        /// </summary>
        public string GetCommand(string inputCommand)
        {
            if (dictionaryCommands.ContainsKey(inputCommand))
                return dictionaryCommands[inputCommand];
            else
                return "";
        }
    }
}
