/*
 * Calls several library helpers once each and prints what they return to the console. The helpers
 * are a keyed collection of servers looked up by name and by position, integer batches, a
 * key=value settings file in the temp folder, subnet-mask conversions both ways, and
 * c.Utils.GetLength on two strings. The steps share no state, and each builds its own input.
 */
using System;
using System.IO;
using Alvovio.VELMERIX.Reusables;
using Alvovio.VELMERIX.Reusables.Collections;
using Alvovio.VELMERIX.Reusables.Converters;

namespace Example
{
    /// <summary>
    /// A caller of the library: a keyed collection, batches, a key=value file, a subnet mask, and
    /// c's length of a double-null-terminated list.
    /// </summary>
    internal class Program
    {
        /// <summary>
        /// The collection keys each entry by its Name, so the lookups below go by name.
        /// </summary>
        private class Server : ICollectionEntry
        {
            public Server(string name, int port) { Name = name; Port = port; }
            public string Name { get; private set; }
            public int Port { get; private set; }
        }

        private static void Main()
        {
            var servers = new GenericCollection<Server>();
            servers.Add(new Server("db", 1433));
            servers.Add(new Server("web", 80));
            // servers["DB"] finds the entry added as "db" because the collection tests expect key
            // lookup to ignore case. servers[1] is the second server added.
            Console.WriteLine("servers[\"DB\"].Port = {0}, servers[1].Name = {1}", servers["DB"].Port, servers[1].Name);

            foreach (var batch in BatchOfListItems<int>.Create(new[] { 1, 2, 3, 4, 5 }, 2))
            {
                Console.WriteLine("batch: {0}", Converter.ToString(batch, ','));
            }

            string path = Path.Combine(Path.GetTempPath(), "example.cfg");
            // File.Delete does nothing when the file is absent, so each run starts without an
            // earlier run's settings.
            File.Delete(path);
            var configuration = new KeyValueBasedConfigurationFile(path);
            configuration.WriteValue("Port", "80");
            // The second write replaces the Port line instead of adding another. GetValue then
            // finds it under "port" because, as the configuration test shows, key search ignores
            // case unless told otherwise.
            configuration.WriteValue("Port", "8080");
            string port;
            configuration.GetValue("port", out port);
            Console.WriteLine("Port from {0} = {1}", path, port);

            Console.WriteLine("/20 = {0}; 255.255.255.0 = /{1}",
                IPv4SubnetMaskConvertor.Convert(20), IPv4SubnetMaskConvertor.Convert("255.255.255.0"));

            Console.WriteLine("GetLength(\"ab\", \"cde\") = {0}", c.Utils.GetLength(new[] { "ab", "cde" }));
        }
    }
}
