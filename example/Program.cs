using System;

namespace Example
{
    /// <summary>
    /// Starts the menu and reads commands from standard input, one a line, until quit.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            var host = new Host();
            Console.Write(host.Screen());
            string line;
            while (!host.Quit && (line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line == "quit")
                {
                    break;
                }
                if (line.Length > 0)
                {
                    Console.WriteLine("> " + line);
                    Console.Write(host.Execute(line));
                }
            }
        }
    }
}
