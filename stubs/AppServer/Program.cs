// Stand-in for the remote application server, which can't be had here: it hosts
// AppServerService until it is stopped and prints each call it receives.
using System;
using System.Threading;

namespace AppServer
{
    class Program
    {
        /// <summary>
        /// Arguments: port, user, password.
        /// </summary>
        static void Main(string[] args)
        {
            var host = new AppServerHost(int.Parse(args[0]), args[1], args[2], Console.Out);
            host.Open();
            Console.WriteLine("Servidor de aplicaciones en net.tcp://localhost:" + args[0] + "/");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
