// Stand-in for Opencoding's in-game console: static methods marked [CommandHandler] run from a typed line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace Opencoding.CommandHandlerSystem
{
    [AttributeUsage(AttributeTargets.Method)]
    public class CommandHandlerAttribute : Attribute
    {
        public string Description { get; set; }
    }

    public static class CommandHandlers
    {
        private static readonly Dictionary<string, MethodInfo> _handlers = new Dictionary<string, MethodInfo>();

        static CommandHandlers()
        {
            UnityEngine.EngineLoop.Restarting += _handlers.Clear;
        }

        /// <summary>Registers the type's marked static methods by name; registering again replaces them.</summary>
        public static void RegisterCommandHandlers(Type type)
        {
            foreach (MethodInfo method in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (method.IsDefined(typeof(CommandHandlerAttribute), false))
                {
                    _handlers[method.Name] = method;
                }
            }
        }

        /// <summary>The host's console: "Name arg ..." or "help".</summary>
        public static void Execute(string line)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            string name = words.Length > 0 ? words[0] : string.Empty;
            if (name == "help")
            {
                foreach (KeyValuePair<string, MethodInfo> pair in _handlers)
                {
                    // Help text and the error lines go to the process console rather than to an
                    // in-game console window.
                    Console.WriteLine(pair.Key + " - " + pair.Value.GetCustomAttribute<CommandHandlerAttribute>().Description);
                }
                return;
            }
            MethodInfo method;
            if (!_handlers.TryGetValue(name, out method))
            {
                Console.WriteLine("Unknown command: " + name);
                return;
            }
            ParameterInfo[] parameters = method.GetParameters();
            object[] args = new object[parameters.Length];
            bool valid = args.Length == words.Length - 1;
            for (int i = 0; valid && i < args.Length; i++)
            {
                try
                {
                    args[i] = Convert.ChangeType(words[i + 1], parameters[i].ParameterType, CultureInfo.InvariantCulture);
                }
                catch (Exception)
                {
                    valid = false;
                }
            }
            if (!valid)
            {
                Console.WriteLine("Wrong arguments for " + name + ": expected " + args.Length);
                return;
            }
            method.Invoke(null, BindingFlags.DoNotWrapExceptions, null, args, null);
        }
    }
}
