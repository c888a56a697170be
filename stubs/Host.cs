// Stand-in for the point-of-sale host program, which cannot be had here. It checks no licence.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Resto.Front.Api;

namespace Stubs
{
    public sealed class Host
    {
        public readonly Dictionary<string, Action> Buttons = new Dictionary<string, Action>();
        private readonly Terminal terminal;
        private readonly Restaurant restaurant;

        public Host(string terminalName, string restaurantName, string departmentCode)
        {
            terminal = new Terminal { Id = Guid.NewGuid(), Name = terminalName };
            restaurant = new Restaurant { Name = restaurantName, DepartmentCode = departmentCode };
            PluginContext.Log = PluginContext.Operations = this;
        }

        public void Info(string message) => Console.WriteLine("INFO " + message);
        public void Warn(string message) => Console.WriteLine("WARN " + message);
        public void Error(string message, Exception exception) => Console.WriteLine("ERROR " + message + " " + exception);
        public Terminal GetHostTerminal() => terminal;
        public Restaurant GetHostRestaurant() => restaurant;

        public IDisposable AddButtonToPluginsMenu(string caption, Action action)
        {
            Buttons.Add(caption, action);
            return new Button { Remove = () => Buttons.Remove(caption) };
        }

        public static void Main(string[] args)
        {
            var host = new Host(args[1], args[2], args[3]);
            var plugins = Assembly.LoadFrom(args[0]).GetTypes().Where(typeof(IFrontPlugin).IsAssignableFrom)
                .Select(type => (IFrontPlugin)Activator.CreateInstance(type)).ToList();
            string line;
            while ((line = Console.ReadLine()) != null)
                if (host.Buttons.TryGetValue(line, out var action)) action();
                else Console.WriteLine("No button " + line);
            plugins.ForEach(plugin => plugin.Dispose());
        }

        private sealed class Button : IDisposable { public Action Remove; public void Dispose() => Remove(); }
    }
}
