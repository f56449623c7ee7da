using System;
using System.Reflection;

namespace DYMO.Printer.Communication.Base
{
    /// <summary>
    /// Loads printer-communication library
    /// </summary>
    public static class PrinterCommunicationLoader
    {
        /// <summary>
        /// Dynamically loads the printer communication library
        /// </summary>
        /// <param name="fullPath">Name of the library to load</param>
        /// <returns>Printer-communication object</returns>
        public static T LoadLibrary<T>(string fullPath)
        {
            T PrinterCommunicationObject = default(T); //Default value if no matching type is found

            Type InterfaceToLookFor = typeof(T); //Get the type of the interface

            Assembly Assembly = Assembly.Load(fullPath); //Load the library

            foreach (Type Type in Assembly.GetTypes()) //Search through the types to find the right instance
            {
                if (InterfaceToLookFor.IsAssignableFrom(Type) && !Type.IsAbstract && !Type.IsInterface)
                {
                    PrinterCommunicationObject = (T)Assembly.CreateInstance(Type.ToString());
                    break;
                }
            }

            return PrinterCommunicationObject;
        }
    }
}
