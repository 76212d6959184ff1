// Starts the stand-in application server (see FlujoService.cs): AppServer.exe [port] [name].
using System;
using System.ServiceModel;
using System.Threading;
using KactusDiscovery;
using KGnFlujoBD.ServiceReference;

namespace AppServer
{
    public static class Program
    {
        public static ServiceHost Open(int port, string name)
        {
            ServiceHost host = new ServiceHost(typeof(FlujoService));
            var endpoint = host.AddServiceEndpoint(typeof(IKGnFlujoWCF), new NetTcpBinding(SecurityMode.None),
                "net.tcp://127.0.0.1:" + port + "/" + name);
            KnownTypesBehavior.Apply(endpoint.Contract);
            host.Open();
            return host;
        }

        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8090;
            string name = args.Length > 1 ? args[1] : "KGnFlujoWCF";
            Open(port, name);
            Console.WriteLine("Listening on net.tcp://127.0.0.1:" + port + "/" + name);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
